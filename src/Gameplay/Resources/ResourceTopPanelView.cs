/*
 * Top panel showing values from ResourceService, redrawn once on enable and on each Changed while
 * enabled. Quantities go through NumberFormat.Compact, so 12400 energy shows "12.4K" and values
 * under 1000 are rounded to whole numbers.
 */
using LORMEVIA.Core;
using TMPro;
using UnityEngine;

namespace LORMEVIA.Gameplay.Resources
{
    /// <summary>
    /// Верхняя панель текущих ресурсов: Энергия и Генетика (текущее значение и прирост в секунду),
    /// Адаптация и счётчик популяции (только текущее значение).
    /// </summary>
    public class ResourceTopPanelView : MonoBehaviour
    {
        [Header("Resources Text View")]
        [Tooltip("Energy")]
        [SerializeField] private TMP_Text energyQuantityText;
        [SerializeField] private TMP_Text energyRateText;

        [Tooltip("Genetics")]
        [SerializeField] private TMP_Text geneticsQuantityText;
        [SerializeField] private TMP_Text geneticsRateText;

        [Tooltip("Adaptation")]
        [SerializeField] private TMP_Text adaptationQuantityText;

        [Tooltip("Population")]
        [SerializeField] private TMP_Text populationCounterText;

        private void OnEnable()
        {
            G.ResourceService.Changed += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            G.ResourceService.Changed -= Refresh;
        }

        private void Refresh()
        {
            var resources = G.ResourceService;

            energyQuantityText.text = NumberFormat.Compact(resources.Energy);
            // Rates are the values computed by the last Tick; CompactRate adds an explicit sign
            // and "/с", so -1500 shows "-1.5K/с" and 0 shows "+0/с".
            energyRateText.text = NumberFormat.CompactRate(resources.EnergyRatePerSecond);
            geneticsQuantityText.text = NumberFormat.Compact(resources.Genetics);
            geneticsRateText.text = NumberFormat.CompactRate(resources.GeneticsRatePerSecond);

            // Adaptation and population have no rate line; they show only the current amount.
            adaptationQuantityText.text = NumberFormat.Compact(resources.Adaptation);
            populationCounterText.text = NumberFormat.Compact(resources.Population);
        }
    }
}
