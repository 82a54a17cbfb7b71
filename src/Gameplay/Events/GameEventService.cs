/*
 * Runs a timed loop of game events through three phases. Waiting counts down a fixed 20 seconds;
 * Selection picks a random loaded GameEventSO and waits for a strategy or for the selection timer;
 * Active lasts the event's DurationSeconds and then returns to Waiting. Tick must be called with
 * the elapsed time to advance any timer. Every phase change raises Changed, and picking a strategy
 * or timing out also grants adaptation points and raises AdaptationPointsAwarded. The multiplier
 * properties report the effects of the active event and the chosen strategy, or 1.
 */
using System;
using LORMEVIA.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LORMEVIA.Gameplay.Events
{
    public class GameEventService
    {
        public GameEventPhase Phase { get; private set; } = GameEventPhase.Waiting;

        // Выбранная стратегия активного события
        public EventStrategy SelectedStrategy { get; private set; }
        public float SelectionTimeRemaining { get; private set; }
        public float ActiveEventTimeRemaining { get; private set; }

        public float TimeUntilNextEvent { get; private set; } = IntervalSeconds;
        public GameEventSO CurrentEvent { get; private set; }

        /// <summary>
        /// Active is only reached after StartSelection set CurrentEvent, and EndEvent clears both
        /// together; the null check keeps the event multipliers at 1 in every other state.
        /// </summary>
        private bool IsActive => Phase == GameEventPhase.Active && CurrentEvent != null;

        // Множители к механикам игры.
        // 1 = без изменений, пока событие не активно.
        public float GeneticsGainMultiplier => IsActive ? CurrentEvent.GeneticsGainMultiplier : 1f;

        public float OrbSpawnIntervalMultiplier => IsActive ? CurrentEvent.OrbSpawnIntervalMultiplier : 1f;

        public float EnergyPerOrbMultiplier => IsActive ? CurrentEvent.EnergyPerOrbMultiplier : 1f;

        // Влияние выбранной стратегии (пока 1, когда стратегия ещё не
        // выбрана - так события без стратегий работают без изменений).
        public float EnergyRateStrategyMultiplier => SelectedStrategy?.EnergyRateStrategyMultiplier ?? 1f;

        public float EnergyOrbStrategyMultiplier => SelectedStrategy?.EnergyOrbStrategyMultiplier ?? 1f;

        public float GeneticRateStrategyMultiplier => SelectedStrategy?.GeneticRateStrategyMultiplier ?? 1f;

        public float OrganismRateStrategyMultiplier => SelectedStrategy?.OrganismRateStrategyMultiplier ?? 1f;

        public float OrganismSpeedStrategyMultiplier => SelectedStrategy?.OrganismSpeedStrategyMultiplier ?? 1f;

        /// <summary>
        /// Changed is raised once per phase transition, not once per Tick.
        /// </summary>
        public event Action Changed;
        public event Action<int> AdaptationPointsAwarded;

        /// <summary>
        /// IntervalSeconds is also the starting value of TimeUntilNextEvent, so the first event
        /// begins after 20 seconds of ticks.
        /// </summary>
        private const float IntervalSeconds = 20f;

        private readonly GameEventSO[] _events;

        public GameEventService()
        {
            // Events are loaded once at construction; an empty result keeps the service in
            // Waiting.
            _events = UnityEngine.Resources.LoadAll<GameEventSO>("GameEvents");
        }

        public void Tick(float deltaTime)
        {
            switch (Phase)
            {
                case GameEventPhase.Waiting:
                    TimeUntilNextEvent -= deltaTime;

                    // Overshoot is not carried over: with 0.01 left and a 0.02 tick, selection
                    // starts with a fresh SelectionSeconds, and EndEvent later resets this timer
                    // to 20.
                    if (TimeUntilNextEvent <= 0)
                    {
                        StartSelection();
                    }
                    break;

                case GameEventPhase.Selection:
                    SelectionTimeRemaining -= deltaTime;

                    // The timeout path grants NoChoiceAdaptationPoints and still starts the event,
                    // with no strategy selected.
                    if (SelectionTimeRemaining <= 0)
                    {
                        ResolveNoChoice();
                    }
                    break;

                case GameEventPhase.Active:
                    ActiveEventTimeRemaining -= deltaTime;

                    if (ActiveEventTimeRemaining <= 0)
                    {
                        EndEvent();
                    }
                    break;
            }
        }

        public void SelectStrategy(int index)
        {
            // Clicks outside Selection, or with an out-of-range index, are ignored, so a second
            // click after the event starts changes nothing.
            if (Phase != GameEventPhase.Selection || CurrentEvent == null) return;

            var strategies = CurrentEvent.Strategies;

            if (strategies == null || index < 0 || index >= strategies.Length) return;

            // SelectedStrategy is set before StartActive raises Changed, so listeners see the
            // chosen strategy on the Selection-to-Active transition.
            SelectedStrategy = strategies[index];

            G.ResourceService.AddAdaptation(SelectedStrategy.AdaptationPoints);
            AdaptationPointsAwarded?.Invoke(SelectedStrategy.AdaptationPoints);

            G.EvolutionTreeService.AddImpulse(SelectedStrategy.ImpulseBranch, SelectedStrategy.ImpulseAmount);

            StartActive();
        }

        private void StartSelection()
        {
            // With no assets, the service just restarts the 20-second wait without raising
            // Changed.
            if (_events == null || _events.Length == 0)
            {
                TimeUntilNextEvent = IntervalSeconds;
                return;
            }

            // Range with int arguments excludes the upper bound, so any index from 0 to Length-1
            // can come up, including the previous event.
            CurrentEvent = _events[UnityEngine.Random.Range(0, _events.Length)];

            // Clears any earlier selection, so the strategy multipliers read 1 during Selection.
            SelectedStrategy = null;
            SelectionTimeRemaining = CurrentEvent.SelectionSeconds;
            Phase = GameEventPhase.Selection;

            Changed?.Invoke();
        }

        private void ResolveNoChoice()
        {
            G.ResourceService.AddAdaptation(CurrentEvent.NoChoiceAdaptationPoints);
            AdaptationPointsAwarded?.Invoke(CurrentEvent.NoChoiceAdaptationPoints);

            StartActive();
        }

        private void StartActive()
        {
            // Zeroed so the service no longer reports leftover selection time after an early
            // choice.
            SelectionTimeRemaining = 0;
            ActiveEventTimeRemaining = CurrentEvent.DurationSeconds;
            Phase = GameEventPhase.Active;

            Changed?.Invoke();
        }

        private void EndEvent()
        {
            CurrentEvent = null;
            SelectedStrategy = null;
            ActiveEventTimeRemaining = 0;
            TimeUntilNextEvent = IntervalSeconds;
            Phase = GameEventPhase.Waiting;
            Changed?.Invoke();
        }
    }
}
