using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Переключатель панели дерева эволюции: одна кнопка открывает и закрывает панель.
    /// При старте панель скрыта.
    /// </summary>
    public class EvolutionTreePanelToggle : MonoBehaviour
    {
        [SerializeField] private Button _toggleButton;
        [SerializeField] private GameObject _treePanel;

        private void Awake()
        {
            _toggleButton.onClick.AddListener(OnToggleClicked);
            _treePanel.SetActive(false);
        }

        private void OnDestroy()
        {
            _toggleButton.onClick.RemoveListener(OnToggleClicked);
        }

        private void OnToggleClicked()
        {
            _treePanel.SetActive(!_treePanel.activeSelf);
        }
    }
}
