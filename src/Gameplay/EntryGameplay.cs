/*
 * Each frame ticks the event service, then ticks resources with the event genetics-gain multiplier
 * and the evolution energy and genetics rate bonuses, each scaled by its event strategy
 * multiplier.
 */
using LORMEVIA.Core;
using LORMEVIA.Gameplay.Events;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay
{
    public class EntryGameplay : MonoBehaviour
    {
        [SerializeField] private float _energyPerClick = 10f;
        [SerializeField] private Button _testResourceButton;

        private void Update()
        {
            GameEventService events = G.GameEventService;
            // Ticked first so the multipliers read below are taken after this frame's event
            // update.
            events.Tick(Time.deltaTime);
            Evolution.EvolutionTreeService evolution = G.EvolutionTreeService;
            G.ResourceService.Tick(
                Time.deltaTime,
                events.GeneticsGainMultiplier,
                evolution.TotalEnergyRateBonus * events.EnergyRateStrategyMultiplier,
                evolution.TotalGeneticsRateBonus * events.GeneticRateStrategyMultiplier);
        }
    }
}
