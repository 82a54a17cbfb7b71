/*
 * Every spawnIntervalSeconds, instantiates an orb-eater prefab inside spawnArea while the tracked
 * count is below maxOrbEaters times the event organism-rate multiplier, sizing it, placing it at a
 * random spot and initialising it with that same area as its movement bounds. The spawn loop runs
 * as a coroutine for as long as this component is enabled. SetSprite and SetMaxOrbEaters let other
 * code restyle existing creatures and change the cap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LORMEVIA.Core;

namespace LORMEVIA.Gameplay.OrbEaters
{
    public class OrbEaterSpawner : MonoBehaviour
    {
        [SerializeField] private float spawnIntervalSeconds = 2f;
        [SerializeField] private int maxOrbEaters = 10;

        [Header("Spawn")]
        [SerializeField] private RectTransform spawnArea; // Поможет задать границы, в которых будет спавниться существо

        [Header("Orb Eater")]
        [SerializeField] private GameObject orbEaterPrefab;
        [SerializeField] private Vector2 orbEaterSize = new Vector2(100f, 100f);
        [SerializeField] private float movementSpeed = 100f;
        [SerializeField] private float eatDistance = 60f;

        [Header("Visual")]
        [SerializeField] private Sprite orbEaterSprite;

        private readonly List<OrbEater> _spawnedOrbEaters = new List<OrbEater>();

        private void OnEnable()
        {
            StartCoroutine(SpawnLoop());
        }

        private void OnDisable()
        {
            // Stopping every coroutine here means re-enabling starts exactly one fresh SpawnLoop.
            StopAllCoroutines();
        }

        private IEnumerator SpawnLoop()
        {
            while (true)
            {
                var events = G.GameEventService; // актуализируем значения множителей 

                yield return new WaitForSeconds(spawnIntervalSeconds);

                // The cap is a float product, e.g. 10 × 1.5 allows 15 creatures; when full the
                // loop just waits another interval.
                if (_spawnedOrbEaters.Count >= maxOrbEaters * events.OrganismRateStrategyMultiplier)
                    continue;

                SpawnOrbEater();
            }
        }

        private void SpawnOrbEater()
        {
            var events = G.GameEventService;
            
            GameObject orbEaterGO = Instantiate(orbEaterPrefab, spawnArea);
            RectTransform orbEaterRect = (RectTransform)orbEaterGO.transform;
            orbEaterRect.sizeDelta = orbEaterSize;
            orbEaterRect.anchoredPosition = GetRandomPositionInArea();

            OrbEater orbEater = orbEaterGO.GetComponent<OrbEater>();
            // The speed multiplier is applied once at spawn, so later changes to it affect only
            // new creatures.
            orbEater.Initialize(spawnArea, movementSpeed * events.OrganismSpeedStrategyMultiplier, orbEaterSize, eatDistance);

            var image = orbEaterGO.GetComponent<Image>();
            if (image != null)
                image.sprite = orbEaterSprite;

            _spawnedOrbEaters.Add(orbEater);
        }

        private Vector2 GetRandomPositionInArea()
        {
            Rect bounds = spawnArea.rect;
            // Same inset as OrbEater's bounce limits, so a creature never spawns outside the
            // region it can move in.
            float maxX = Mathf.Max(0f, (bounds.width / 2f) - (orbEaterSize.x / 2f));
            float maxY = Mathf.Max(0f, (bounds.height / 2f) - (orbEaterSize.y / 2f));

            float x = Random.Range(-maxX, maxX);
            float y = Random.Range(-maxY, maxY);

            return new Vector2(x, y);
        }

        public void SetSprite(Sprite newSprite)
        {
            orbEaterSprite = newSprite;

            // Walking backwards lets RemoveAt drop destroyed creatures without skipping the next
            // entry.
            for (int i = _spawnedOrbEaters.Count - 1; i >= 0; i--)
            {
                OrbEater orbEater = _spawnedOrbEaters[i];
                if (orbEater == null)
                {
                    _spawnedOrbEaters.RemoveAt(i);
                    continue;
                }

                var image = orbEater.GetComponent<Image>();
                if (image != null)
                    image.sprite = newSprite;
            }
        }

        public void SetMaxOrbEaters(int maxCount)
        {
            // Negative counts become 0, which stops spawning; creatures already above a lowered
            // cap are kept.
            maxOrbEaters = Mathf.Max(0, maxCount);
        }
    }
}
