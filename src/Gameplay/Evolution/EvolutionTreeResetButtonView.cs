using LORMEVIA.Core;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Кнопка полного сброса дерева эволюции и импульсов: вызывает
    /// <c>EvolutionTreeService.ResetProgress()</c>, который очищает все куплённые узлы и импульсы
    /// и заново отмечает стартовые узлы. Потраченные на покупки ресурсы (энергия, генетика,
    /// адаптация) при этом не возвращаются.
    /// </summary>
    public class EvolutionTreeResetButtonView : MonoBehaviour
    {
        [SerializeField] private Button _resetButton;

        private void Awake()
        {
            _resetButton.onClick.AddListener(OnResetClicked);
        }

        private void OnDestroy()
        {
            _resetButton.onClick.RemoveListener(OnResetClicked);
        }

        private void OnResetClicked()
        {
            G.EvolutionTreeService.ResetProgress();
        }
    }
}
