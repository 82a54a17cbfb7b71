/*
 * Kinds of condition an achievement can track, covering node purchases, survived events and chosen
 * strategies.
 */
namespace LORMEVIA.Gameplay.Achievements
{
    public enum AchievementCondition
    {
        NodePurchased,
        NodesPurchasedCount,
        EventsSurvived,
        EnduranceChosen,
        AdaptationChosen,
        CautionChosen
    }
}
