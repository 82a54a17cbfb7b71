/*
 * Decides when achievements unlock. It loads every AchievementSO under Resources/Achievements and
 * restores earlier unlocks from PlayerPrefs. It then re-checks all locked achievements whenever
 * the evolution tree or the game event service raises Changed. Event phase transitions are first
 * turned into counters (strategies chosen per type, events survived) and then evaluated. Unlocking
 * writes the flag to PlayerPrefs and raises Unlocked, which the popup view listens to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORMEVIA.Gameplay.Events;
using LORMEVIA.Gameplay.Evolution;
using UnityEngine;

namespace LORMEVIA.Gameplay.Achievements
{
    // Следит за игровыми счётчиками и выдаёт достижения, когда условие
    // выполнено. Уже полученные переживают перезапуск игры (PlayerPrefs).
    public class AchievementService
    {
        private const string SaveKeyPrefix = "achievement.";

        private readonly EvolutionTreeService _tree;
        private readonly GameEventService _events;
        private readonly AchievementSO[] _achievements;
        /// <summary>
        /// Holds unlocks restored from PlayerPrefs or earned this session. Evaluate skips these, so
        /// Unlocked is not raised twice for one achievement unless ResetAll clears the set.
        /// </summary>
        private readonly HashSet<AchievementSO> _unlocked = new HashSet<AchievementSO>();
        /// <summary>
        /// These counts and _eventsSurvived exist only in memory. They start at zero with each new
        /// service, while the unlock flags persist.
        /// </summary>
        private readonly Dictionary<StrategyType, int> _strategyChosenCounts = new Dictionary<StrategyType, int>();
        private GameEventPhase _previousPhase;
        private int _eventsSurvived;

        public IReadOnlyList<AchievementSO> AllAchievements => _achievements;

        // Вызывается, как только условие выполнено в первый раз
        public event Action<AchievementSO> Unlocked;

        public AchievementService(EvolutionTreeService tree, GameEventService events)
        {
            _tree = tree;
            _events = events;
            _achievements = UnityEngine.Resources.LoadAll<AchievementSO>("Achievements");

            foreach (var achievement in _achievements)
            {
                // A stored value of 1 means unlocked; a missing key reads as 0.
                if (PlayerPrefs.GetInt(SaveKeyPrefix + achievement.SaveKey, 0) == 1)
                    _unlocked.Add(achievement);
            }

            // Фаза на старте: переходы считаются только от неё
            _previousPhase = _events.Phase;

            _tree.Changed += OnTreeChanged;
            _events.Changed += OnEventsChanged;
        }

        public bool IsUnlocked(AchievementSO achievement)
        {
            return _unlocked.Contains(achievement);
        }

        public void ResetAll()
        {
            // Only the saved flags and the set are cleared. The strategy and survival counters
            // keep their values, and nothing is re-evaluated here, so any condition still met
            // unlocks again on the next tree or event change.
            foreach (var achievement in _achievements)
                PlayerPrefs.DeleteKey(SaveKeyPrefix + achievement.SaveKey);
            PlayerPrefs.Save();
            _unlocked.Clear();
        }

        private void OnTreeChanged()
        {
            Evaluate();
        }

        private void OnEventsChanged()
        {
            var phase = _events.Phase;

            // Зачёт выбора считается один раз, на переходе из выбора в активное
            // событие: так на выбор это действительно та стратегия, которая
            // сейчас работает, без возможности накрутить перевыбором
            if (_previousPhase == GameEventPhase.Selection && phase == GameEventPhase.Active)
            {
                // GameEventService sets SelectedStrategy before it raises Changed for Active.
                // After a timed-out selection the value stays null, so no strategy is counted.
                var strategy = _events.SelectedStrategy;
                if (strategy != null)
                {
                    _strategyChosenCounts[strategy.Type] = GetStrategyCount(strategy.Type) + 1;
                }
            }
            else if (_previousPhase == GameEventPhase.Active && phase == GameEventPhase.Waiting)
            {
                // An event counts as survived when its active phase runs out and the service
                // returns to Waiting.
                _eventsSurvived++;
            }

            // The phase is stored before Evaluate, so the next Changed compares against it.
            _previousPhase = phase;
            Evaluate();
        }

        private void Evaluate()
        {
            // Several achievements can unlock in one pass, each raising its own Unlocked in array
            // order.
            foreach (var achievement in _achievements)
            {
                if (_unlocked.Contains(achievement)) continue;
                if (!IsConditionMet(achievement)) continue;
                Unlock(achievement);
            }
        }

        private bool IsConditionMet(AchievementSO achievement)
        {
            // Example: a TargetValue of 0 or -3 becomes 1, so a single survived event satisfies an
            // EventsSurvived condition.
            var target = Mathf.Max(1, achievement.TargetValue);
            switch (achievement.Condition)
            {
                case AchievementCondition.NodePurchased:
                    // NodePurchased ignores TargetValue and fails when no node is assigned.
                    return achievement.Node != null && _tree.IsPurchased(achievement.Node);
                case AchievementCondition.NodesPurchasedCount:
                    return CountPurchasedNodes() >= target;
                case AchievementCondition.EventsSurvived:
                    return _eventsSurvived >= target;
                case AchievementCondition.EnduranceChosen:
                    return GetStrategyCount(StrategyType.Endurance) >= target;
                case AchievementCondition.AdaptationChosen:
                    return GetStrategyCount(StrategyType.Adaptation) >= target;
                case AchievementCondition.CautionChosen:
                    return GetStrategyCount(StrategyType.Caution) >= target;
                default:
                    // Unknown condition values never unlock.
                    return false;
            }
        }

        // Считает купленные ноды, кроме стартовых
        private int CountPurchasedNodes()
        {
            // Starter nodes are excluded, so when only starters are owned the count is 0.
            return _tree.AllNodes.Count(node => !node.IsStarter && _tree.IsPurchased(node));
        }

        private int GetStrategyCount(StrategyType type)
        {
            return _strategyChosenCounts.TryGetValue(type, out var count) ? count : 0;
        }

        private void Unlock(AchievementSO achievement)
        {
            _unlocked.Add(achievement);
            // The flag is written and saved before Unlocked is raised, so IsUnlocked already
            // returns true inside the handlers.
            PlayerPrefs.SetInt(SaveKeyPrefix + achievement.SaveKey, 1);
            PlayerPrefs.Save();
            Unlocked?.Invoke(achievement);
        }
    }
}
