/*
 * The three states an evolution tree node can have.
 */
namespace LORMEVIA.Gameplay.Evolution
{
    public enum EvolutionNodeState
    {
        Locked,
        Available,
        Purchased
    }
}
