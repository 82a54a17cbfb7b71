using System;
using System.Collections.Generic;
using System.Linq;
using LORMEVIA.Gameplay.Resources;
using UnityEngine;

namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Хранит граф узлов дерева эволюции (ассеты <see cref="EvolutionNodeSO"/> из Resources),
    /// список уже купленных узлов и реализует правило разблокировки:
    /// узел доступен, если все его требуемые узлы уже куплены.
    /// </summary>
    public class EvolutionTreeService
    {
        private readonly ResourceService _resourceService;
        private readonly HashSet<EvolutionNodeSO> _purchasedNodes = new HashSet<EvolutionNodeSO>();
        private readonly EvolutionNodeSO[] _nodes;
        // Текущий импульс каждой ветки: бонус от событий, дающий скидку на адаптацию.
        // Не сохраняется между сессиями.
        private readonly Dictionary<EvolutionBranch, int> _impulses = new Dictionary<EvolutionBranch, int>();
        // Скидка от импульса в отдельном узле не может превышать половину его стоимости адаптации.
        private const float MaxImpulseDiscountShare = 0.5f;

        /// <summary>
        /// Срабатывает после покупки, изменения импульса или сброса —
        /// чтобы UI мог перечитать состояние дерева и суммарные бонусы без опроса каждого кадра.
        /// </summary>
        public event Action Changed;

        /// <summary>Суммарный бонус к приросту энергии в секунду по всем купленным узлам.</summary>
        public float TotalEnergyRateBonus { get; private set; }

        /// <summary>Суммарный бонус к приросту генетики в секунду по всем купленным узлам.</summary>
        public float TotalGeneticsRateBonus { get; private set; }

        /// <summary>Суммарный бонус к приросту адаптации в секунду; узлы пока его не дают, поэтому он всегда 0.</summary>
        public float TotalAdaptationRateBonus { get; private set; }

        /// <summary>Суммарное притяжение организмов к сферам энергии по всем купленным узлам, не больше 1.</summary>
        public float TotalOrganismSeekBonus { get; private set; }

        /// <summary>Суммарный уровень улучшения области клика из <see cref="EvolutionNodeSO.ClickAreaLevel"/> всех купленных узлов, зажатый в диапазоне 0–3.</summary>
        public int TotalClickAreaLevel { get; private set; }

        public EvolutionTreeService(ResourceService resourceService)
        {
            _resourceService = resourceService;
            _nodes = UnityEngine.Resources.LoadAll<EvolutionNodeSO>("EvolutionNodes");
            InitializeStarters();
            RecomputeTotals();
        }

        public IReadOnlyList<EvolutionNodeSO> AllNodes => _nodes;

        /// <summary>
        /// Куплен ли конкретный узел прямо сейчас — ничего не знает о правилах
        /// разблокировки, только о том, записана ли покупка.
        /// </summary>
        public bool IsPurchased(EvolutionNodeSO node) => _purchasedNodes.Contains(node);

        public EvolutionNodeState GetState(EvolutionNodeSO node)
        {
            if (_purchasedNodes.Contains(node))
            {
                return EvolutionNodeState.Purchased;
            }

            bool allRequiredPurchased =
                node.RequiredNodes == null
                || node.RequiredNodes.Length == 0
                || node.RequiredNodes.All(required => _purchasedNodes.Contains(required));

            return allRequiredPurchased
                ? EvolutionNodeState.Available
                : EvolutionNodeState.Locked;
        }

        /// <summary>
        /// Все узлы, которым этот <paramref name="node"/> является требуемым —
        /// нужно UI, чтобы отображать список «что открывает» узел.
        /// </summary>
        public IEnumerable<EvolutionNodeSO> GetUnlockedBy(EvolutionNodeSO node)
        {
            return _nodes.Where(n => n.RequiredNodes != null && n.RequiredNodes.Contains(node));
        }

        /// <summary>
        /// Пробует купить узел: проверяет его состояние, списывает стоимость через
        /// <see cref="ResourceService.TrySpend"/> и помечает узел купленным. Импульс ветки сокращает
        /// только оплату адаптацией и расходуется, только если узел действительно куплен.
        /// Возвращает false, если узел сейчас не доступен или ресурсов не хватает.
        /// </summary>
        public bool Purchase(EvolutionNodeSO node)
        {
            if (GetState(node) != EvolutionNodeState.Available)
            {
                return false;
            }

            int discount = GetAdaptationDiscount(node);
            if (!_resourceService.TrySpend(node.EnergyCost, node.GeneticsCost, node.AdaptationCost - discount))
            {
                return false;
            }

            if (discount > 0)
            {
                _impulses.Remove(node.Branch);
            }

            _purchasedNodes.Add(node);
            RecomputeTotals();
            Changed?.Invoke();
            return true;
        }

        /// <summary>Текущий импульс ветки — 0, если такая ветка ещё не получала импульса.</summary>
        public int GetImpulse(EvolutionBranch branch)
        {
            return _impulses.TryGetValue(branch, out int value) ? value : 0;
        }

        /// <summary>
        /// Поднимает импульс ветки до <paramref name="amount"/> — только вверх: более сильный
        /// импульс заменяет более слабый, а не суммируется. <see cref="EvolutionBranch.None"/> игнорируется.
        /// </summary>
        public void AddImpulse(EvolutionBranch branch, int amount)
        {
            if (branch == EvolutionBranch.None || amount <= 0)
            {
                return;
            }
            if (GetImpulse(branch) >= amount)
            {
                return;
            }

            _impulses[branch] = amount;
            Changed?.Invoke();
        }

        /// <summary>
        /// Скидка адаптации, которую применит или применила бы покупка этого узла —
        /// единственная формула, поэтому панель деталей показывает и списывает (через
        /// <see cref="Purchase"/>) одно и то же число. Ограничена половиной стоимости
        /// адаптации узла; узел с нулевой стоимостью адаптации скидки не получает.
        /// </summary>
        public int GetAdaptationDiscount(EvolutionNodeSO node)
        {
            if (node.Branch == EvolutionBranch.None
                || node.AdaptationCost <= 0f
                || GetState(node) != EvolutionNodeState.Available)
            {
                return 0;
            }

            int impulse = GetImpulse(node.Branch);
            if (impulse <= 0)
            {
                return 0;
            }

            int cap = Mathf.FloorToInt(node.AdaptationCost * MaxImpulseDiscountShare);
            return Mathf.Min(impulse, cap);
        }

        /// <summary>Стоимость адаптации, которую фактически заплатит покупка с учётом скидки от импульса.</summary>
        public float GetEffectiveAdaptationCost(EvolutionNodeSO node)
        {
            return node.AdaptationCost - GetAdaptationDiscount(node);
        }

        /// <summary>
        /// Полный сброс дерева: очищает все куплённые узлы и импульсы и заново отмечает
        /// стартовые узлы. Потраченные на покупки ресурсы не возвращаются.
        /// </summary>
        public void ResetProgress()
        {
            _impulses.Clear();
            _purchasedNodes.Clear();
            InitializeStarters();
            RecomputeTotals();
            Changed?.Invoke();
        }

        private void InitializeStarters()
        {
            _purchasedNodes.Clear();
            foreach (var node in _nodes)
            {
                if (node.IsStarter)
                {
                    _purchasedNodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Пересчитывает суммарные бонусы по всем купленным узлам; вызывается после покупки и сброса,
        /// а не каждый кадр.
        /// </summary>
        private void RecomputeTotals()
        {
            float energyBonus = 0f;
            float geneticsBonus = 0f;
            float adaptationBonus = 0f;
            float seekBonus = 0f;
            int clickLevel = 0;

            foreach (var node in _nodes)
            {
                if (_purchasedNodes.Contains(node))
                {
                    energyBonus += node.EnergyRateBonus;
                    geneticsBonus += node.GeneticsRateBonus;
                    seekBonus += node.OrganismSeekBonus;
                    clickLevel += node.ClickAreaLevel;
                }
            }

            TotalEnergyRateBonus = energyBonus;
            TotalGeneticsRateBonus = geneticsBonus;
            TotalAdaptationRateBonus = adaptationBonus;
            TotalOrganismSeekBonus = Mathf.Clamp01(seekBonus);
            TotalClickAreaLevel = Mathf.Clamp(clickLevel, 0, 3);
        }
    }
}
