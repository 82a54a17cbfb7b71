/*
 * Shows the node held by G.EvolutionNodeSelection and lets the player buy it. While enabled,
 * Refresh runs once on enable and again on every selection, tree or resource change, rebuilding
 * each section from the selected node. Nothing is instantiated: each section only sets text and
 * toggles active state on rows already placed in the layout, and rows the node has no data for are
 * hidden. With no selection every section is blanked and the button is disabled. The button buys
 * through EvolutionTreeService and, once the node counts as purchased, passes its changeSprite to
 * the organism spawner.
 */
using System.Collections.Generic;
using LORMEVIA.Core;
using LORMEVIA.Gameplay.OrbEaters;
using LORMEVIA.Gameplay.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Детальная правая панель дерева эволюции: показывает выбранный узел — иконку,
    /// название/описание, таблицу эффектов, списки «Что открывает»/«Требуется» и стоимость — и кнопку
    /// «Открыть узел», которая покупает его и при наличии спрайта меняет вид организмов.
    /// Сведена к тексту и переключению видимости уже существующих в макете элементов.
    /// </summary>
    public class EvolutionNodeDetailPanelView : MonoBehaviour
    {
        [Header("Заголовок / описание")]
        [SerializeField] private TMP_Text _titleText;
        [SerializeField] private TMP_Text _descriptionText;

        /// <summary>
        /// Each entry pairs a node asset with an icon object; RefreshIcon activates an icon only
        /// when its Node is the very asset that is selected.
        /// </summary>
        [Header("Иконка — переключаем видимость среди уже существующих 24 картинок")]
        [SerializeField] private NodeIconMapping[] _iconMappings;

        /// <summary>
        /// Rows are matched to the node's Effects and EffectsValues by index, and rows past the
        /// node's effect count are hidden.
        /// </summary>
        [Header("Эффекты — используем существующие пары строк")]
        [SerializeField] private EffectRow[] _effectRows;

        [Header("Что открывает — существующий текст-значение (например, бывший Text_Spine)")]
        [SerializeField] private TMP_Text _unlocksText;

        /// <summary>
        /// Row i shows RequiredNodes[i], and its checkmark is active only while that node is
        /// purchased.
        /// </summary>
        [Header("Требования — существующие строки с галочками")]
        [SerializeField] private RequirementRow[] _requirementRows;

        [Header("Стоимость — существующие числовые поля (без отдельных подписей)")]
        [SerializeField] private TMP_Text _energyCostText;
        [SerializeField] private TMP_Text _geneticsCostText;
        /// <summary>
        /// Shows the cost after the impulse discount, not the raw AdaptationCost.
        /// </summary>
        [SerializeField] private TMP_Text _adaptationCostText;

        [SerializeField] private Button _openNodeButton;

        [Header("Текст-заглушка, когда ничего не выбрано")]
        [SerializeField] private string _nothingSelectedTitle = "Выберите узел";
        [SerializeField] private string _nothingSelectedDescription = "Выберите узел на дереве, чтобы узнать больше о его эффектах и требованиях.";

        /// <summary>
        /// Dereferenced whenever a purchased node has a changeSprite, so it has to be assigned if
        /// any node sets one.
        /// </summary>
        [Header("Ссылка на спавнер организмов для смены спрайта")]
        [SerializeField] private OrbEaterSpawner orbEaterSpawner;
        

        private void Awake()
        {
            _openNodeButton.onClick.AddListener(OnOpenNodeClicked);
        }

        private void OnDestroy()
        {
            _openNodeButton.onClick.RemoveListener(OnOpenNodeClicked);
        }

        private void OnEnable()
        {
            G.EvolutionNodeSelection.Changed += Refresh;
            G.EvolutionTreeService.Changed += Refresh;
            G.ResourceService.Changed += Refresh;
            // Events raised while the panel was disabled were missed, so it redraws right away on
            // enable.
            Refresh();
        }

        private void OnDisable()
        {
            G.EvolutionNodeSelection.Changed -= Refresh;
            G.EvolutionTreeService.Changed -= Refresh;
            G.ResourceService.Changed -= Refresh;
        }

        private void OnOpenNodeClicked()
        {
            var node = G.EvolutionNodeSelection.SelectedNode;
            if (node == null)
            {
                return;
            }
            // Purchase returns false when the node is not Available or resources fall short;
            // nothing is recorded in that case, and the check below leaves the sprite unchanged.
            G.EvolutionTreeService.Purchase(node);
        
            if (G.EvolutionTreeService.IsPurchased(node) && node.changeSprite != null)
            {
                orbEaterSpawner.SetSprite(node.changeSprite);
            }
        }

        private void Refresh()
        {
            var node = G.EvolutionNodeSelection.SelectedNode;
            // Runs before the null check, so with no selection only mappings whose Node is left
            // empty stay active.
            RefreshIcon(node);

            if (node == null)
            {
                ShowNothingSelected();
                return;
            }

            var tree = G.EvolutionTreeService;
            var state = tree.GetState(node);

            _titleText.text = node.DisplayName;
            _descriptionText.text = node.Description;

            RefreshEffects(node);
            RefreshUnlocks(node, tree);
            RefreshRequirements(node);
            RefreshResourceRequirements(node);

            // Only Available nodes can be bought; Locked nodes and already Purchased nodes both
            // leave the button disabled.
            _openNodeButton.interactable = state == EvolutionNodeState.Available;
        }

        private void RefreshIcon(EvolutionNodeSO selectedNode)
        {
            foreach (var mapping in _iconMappings)
            {
                if (mapping.IconObject == null)
                {
                    continue;
                }
                mapping.IconObject.SetActive(mapping.Node == selectedNode);
            }
        }

        private void RefreshEffects(EvolutionNodeSO node)
        {
            for (int index = 0; index < _effectRows.Length; index++)
            {
                // Null Effects hides every row; for example, 3 rows and 2 effects show rows 0 and
                // 1 and hide row 2.
                bool visible = node.Effects != null && index < node.Effects.Length;
                _effectRows[index].Label.gameObject.SetActive(visible);
                _effectRows[index].Value.gameObject.SetActive(visible);
                if (visible)
                {
                    // The label is a localized string resolved for the current locale, while the
                    // value is a plain string read from EffectsValues at the same index.
                    _effectRows[index].Label.text = node.Effects[index].GetLocalizedString();
                    _effectRows[index].Value.text = node.EffectsValues[index];
                }
            }
        }

        private void RefreshUnlocks(EvolutionNodeSO node, EvolutionTreeService tree)
        {
            // Lists every node that names this one in its RequiredNodes, in the order of the
            // tree's node array.
            var unlocked = tree.GetUnlockedBy(node);
            var names = new List<string>();
            foreach (var candidate in unlocked)
            {
                names.Add(candidate.DisplayName);
            }
            // A dash marks a node that unlocks nothing.
            _unlocksText.text = names.Count > 0 ? string.Join(", ", names) : "—";
        }

        private void RefreshRequirements(EvolutionNodeSO node)
        {
            var required = node.RequiredNodes;
            var tree = G.EvolutionTreeService;

            for (int index = 0; index < _requirementRows.Length; index++)
            {
                // Starter nodes show no requirements even if RequiredNodes is filled in.
                bool visible = !node.IsStarter && required != null && index < required.Length;
                _requirementRows[index].NameText.gameObject.SetActive(visible);
                // The && short-circuits, so required[index] is read only for visible rows and
                // never past the end of the array.
                _requirementRows[index].CheckmarkObject.SetActive(visible && tree.IsPurchased(required[index]));
                if (visible)
                {
                    _requirementRows[index].NameText.text = required[index].DisplayName;
                }
            }
        }

        private void RefreshResourceRequirements(EvolutionNodeSO node)
        {
            // Energy and genetics costs are raw node fields; adaptation uses the same discount
            // formula that Purchase spends by. For example, AdaptationCost 10 with impulse 8 gives
            // a cap of floor(10*0.5)=5, a discount of 5, and the text "5".
            _energyCostText.text = NumberFormat.Compact(node.EnergyCost);
            _geneticsCostText.text = NumberFormat.Compact(node.GeneticsCost);
            _adaptationCostText.text = NumberFormat.Compact(G.EvolutionTreeService.GetEffectiveAdaptationCost(node));
        }

        private void ShowNothingSelected()
        {
            _titleText.text = _nothingSelectedTitle;
            _descriptionText.text = _nothingSelectedDescription;

            // Rows are hidden rather than emptied, so rows from the previously selected node don't
            // stay visible.
            foreach (var row in _effectRows)
            {
                row.Label.gameObject.SetActive(false);
                row.Value.gameObject.SetActive(false);
            }
            _unlocksText.text = string.Empty;

            foreach (var row in _requirementRows)
            {
                row.NameText.gameObject.SetActive(false);
                row.CheckmarkObject.SetActive(false);
            }

            _energyCostText.text = string.Empty;
            _geneticsCostText.text = string.Empty;
            _adaptationCostText.text = string.Empty;

            _openNodeButton.interactable = false;
        }
        
        /// <summary>
        /// Serializable so the arrays of row pairs can be filled in the inspector.
        /// </summary>
        [System.Serializable]
        public struct EffectRow
        {
            public TMP_Text Label;
            public TMP_Text Value;
        }
        
        [System.Serializable]
        public struct NodeIconMapping
        {
            public EvolutionNodeSO Node;
            public GameObject IconObject;
        }
        
        [System.Serializable]
        public struct RequirementRow
        {
            public TMP_Text NameText;
            public GameObject CheckmarkObject;
        }
    }
}
