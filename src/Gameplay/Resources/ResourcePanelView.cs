/*
 * Text labels for energy, genetics, adaptation and population, redrawn once on enable and on each
 * ResourceService.Changed while enabled; F0 rounds every value to a whole number without K/M
 * shortening.
 */
using LORMEVIA.Core;
using TMPro;
using UnityEngine;

namespace LORMEVIA.Gameplay.Resources
{
    /// <summary>
    /// Простая текстовая панель над полем для разработки: показывает текущие запасы энергии, генетики,
    /// адаптации и популяции.
    /// </summary>
    public class ResourcePanelView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _energyText;
        [SerializeField] private TMP_Text _geneticsText;
        [SerializeField] private TMP_Text _adaptationText;
        [SerializeField] private TMP_Text _populationText;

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
            _energyText.text = $"Энергия: {resources.Energy:F0}";
            _geneticsText.text = $"Генетика: {resources.Genetics:F0}";
            _adaptationText.text = $"Адаптация: {resources.Adaptation:F0}";

            // The population label is optional; with none assigned, only the other three lines
            // update.
            if (_populationText != null)
            {
                _populationText.text = $"Популяция: {resources.Population:F0}";
            }
        }
    }
}
