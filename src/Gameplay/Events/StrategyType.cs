namespace LORMEVIA.Gameplay.Events
{
    /// <summary>
    /// Варианты реакции организма на событие.
    /// </summary>
    public enum StrategyType
    {
        Endurance,
        Adaptation,
        Caution
    }
}
