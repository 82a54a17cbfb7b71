using LORMEVIA.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Одна кнопка узла дерева эволюции. Отрисовывает своё текущее состояние (заблокировано/доступно/куплено)
    /// и не знает ничего про уровни, стоимости и связи между узлами — всё это спрашивает у
    /// <c>G.EvolutionTreeService</c> и подгружает из <see cref="EvolutionNodeSO"/>.
    ///
    /// Если у узла назначен спрайт для текущего состояния, он ставится на фон; иначе фон
    /// заливается резервным цветом состояния.
    /// </summary>
    public class EvolutionNodeButtonView : MonoBehaviour
    {
        [SerializeField] private EvolutionNodeSO _node;
        [SerializeField] private Button _button;
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Image _background;

        [Header("Резервные цвета — пока не назначены спрайты")]
        [SerializeField] private Color _lockedColor = new Color(0.3f, 0.3f, 0.3f);
        [SerializeField] private Color _availableColor = new Color(0.2f, 0.7f, 0.3f);
        [SerializeField] private Color _purchasedColor = new Color(0.2f, 0.4f, 0.8f);

        // Собственный спрайт фона, под резервную заливку цветом.
        private Sprite _fallbackSprite;

        private void Awake()
        {
            _fallbackSprite = _background.sprite;
            _button.onClick.AddListener(OnClicked);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnClicked);
        }

        private void OnEnable()
        {
            G.EvolutionTreeService.Changed += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            G.EvolutionTreeService.Changed -= Refresh;
        }

        /// <summary>
        /// При нажатии не покупает узел, а только выбирает его — подробности показывает отдельная
        /// панель деталей (<c>LORMEVIA.Gameplay.Evolution.EvolutionNodeDetailPanelView</c>), реагирующая
        /// на <c>G.EvolutionNodeSelection.Changed</c>. Покупка — через кнопку в той же панели.
        /// </summary>
        private void OnClicked()
        {
            G.EvolutionNodeSelection.Select(_node);
        }

        private void Refresh()
        {
            var state = G.EvolutionTreeService.GetState(_node);

            if (_label != null)
            {
                _label.text = _node.DisplayName;
            }

            // Спрайт состояния назначается в ассете узла; пока он не задан, используется
            // резервная заливка цветом состояния.
            var sprite = state switch
            {
                EvolutionNodeState.Locked => _node.LockedSprite,
                EvolutionNodeState.Available => _node.AvailableSprite,
                EvolutionNodeState.Purchased => _node.PurchasedSprite,
                _ => null,
            };

            if (sprite != null)
            {
                _background.sprite = sprite;
                _background.color = Color.white;
            }
            else
            {
                _background.sprite = _fallbackSprite;
                _background.color = state switch
                {
                    EvolutionNodeState.Locked => _lockedColor,
                    EvolutionNodeState.Available => _availableColor,
                    EvolutionNodeState.Purchased => _purchasedColor,
                    _ => _lockedColor,
                };
            }

            // Кнопку не отключаем: выбрать для просмотра можно любой узел, а проверка
            // доступности покупки есть в EvolutionTreeService.Purchase.
            _button.interactable = true;
        }
    }
}
