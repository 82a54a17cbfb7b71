namespace LORMEVIA.Gameplay.Evolution
{
    public enum EvolutionBranch
    {
        /// <summary>
        /// Специальное значение, обозначающее отсутствие ветви.
        /// </summary>
        None,
        
        Filtration,
        Predation,
        Structure,
        Movement
    }
}
