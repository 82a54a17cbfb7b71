using System.Collections;
using LORMEVIA.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace LORMEVIA.Gameplay.Resources
{
    /// <summary>
    /// Спавнит Energy Orb'ы в пределах рамки <see cref="spawnArea"/>:
    /// каждые <see cref="spawnIntervalSeconds"/> секунд создаётся новый орб в случайной точке внутри
    /// её границ, который начисляет заданное количество энергии при сборе.
    /// </summary>
    public class EnergyOrbSpawner : MonoBehaviour
    {
        [FormerlySerializedAs("_spawnArea")]
        [SerializeField] private RectTransform spawnArea;

        [FormerlySerializedAs("_spawnIntervalSeconds")]
        [SerializeField] private float spawnIntervalSeconds = 2f;

        [FormerlySerializedAs("_energyPerOrb")]
        [SerializeField] private float energyPerOrb = 5f;

        [FormerlySerializedAs("_orbSize")]
        [SerializeField] private Vector2 orbSize = new Vector2(100f, 120f);

        [SerializeField] private GameObject energyOrbPrefab;

        private void OnEnable()
        {
            StartCoroutine(SpawnLoop());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private IEnumerator SpawnLoop()
        {
            while (true)
            {
                float baseInterval = spawnIntervalSeconds * G.GameEventService.OrbSpawnIntervalMultiplier;
                yield return new WaitForSeconds(baseInterval);
                SpawnOrb();
            }
        }

        private void SpawnOrb()
        {
            var orbGo = Instantiate(energyOrbPrefab);
            orbGo.name = "EnergyOrb";

            orbGo.transform.SetParent(spawnArea, false);

            var rectTransform = (RectTransform)orbGo.transform;
            rectTransform.sizeDelta = orbSize;
            rectTransform.anchoredPosition = GetRandomPositionInArea();

            var orb = orbGo.GetComponent<EnergyOrb>();
            if (orb == null)
            {
                orb = orbGo.AddComponent<EnergyOrb>();
            }
            orb.Collected += HandleOrbCollected;
        }

        /// <summary>
        /// Случайная позиция центра орба с внутренним отступом в половину размера орба от границ рамки,
        /// чтобы весь орб, а не только его центр, всегда оставался внутри рамки.
        /// </summary>
        private Vector2 GetRandomPositionInArea()
        {
            var areaRect = spawnArea.rect;
            float maxX = Mathf.Max(0f, areaRect.width / 2f - orbSize.x / 2f);
            float maxY = Mathf.Max(0f, areaRect.height / 2f - orbSize.y / 2f);
            float randomX = UnityEngine.Random.Range(-maxX, maxX);
            float randomY = UnityEngine.Random.Range(-maxY, maxY);
            return new Vector2(randomX, randomY);
        }

        /// <summary>
        /// Начисляет энергию за собранный орб; если орб съел организм, энергия удваивается.
        /// </summary>
        private void HandleOrbCollected(bool isByOrbEater)
        {
            float amount = energyPerOrb * G.GameEventService.EnergyOrbStrategyMultiplier;
            if (isByOrbEater)
            {
                amount *= 2f;
            }
            G.ResourceService.AddEnergy(amount);
        }
    }
}
