/*
 * Keeps the click area's level in step with the evolution tree: it applies TotalClickAreaLevel on
 * Awake and again on every Changed event, unsubscribing on destroy.
 */
using UnityEngine;

namespace LORMEVIA.Gameplay.Resources
{
    public class EnergyClickAreaPresenter : MonoBehaviour
    {
        [SerializeField] private EnergyClickArea clickArea;

        private void Awake()
        {
            LORMEVIA.Core.G.EvolutionTreeService.Changed += Refresh;
            Refresh();
        }

        private void OnDestroy()
        {
            LORMEVIA.Core.G.EvolutionTreeService.Changed -= Refresh;
        }

        private void Refresh()
        {
            clickArea.SetLevel(LORMEVIA.Core.G.EvolutionTreeService.TotalClickAreaLevel);
        }
    }
}
