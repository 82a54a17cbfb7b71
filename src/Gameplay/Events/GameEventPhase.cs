namespace LORMEVIA.Gameplay.Events
{
    /// <summary>
    /// Фазы жизненного цикла события.
    /// </summary>
    public enum GameEventPhase
    {
        /// <summary>Событие ожидает начала.</summary>
        Waiting,

        /// <summary>Событие заявлено. Доступен выбор стратегии.</summary>
        Selection,

        /// <summary>Выбрана стратегия.</summary>
        Active
    }
}
