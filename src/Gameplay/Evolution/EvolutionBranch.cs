namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Ветки дерева эволюции. По умолчанию EvolutionNodeSO.Branch — None; ветка указывается узлам,
    /// которые стоят очков адаптации и могут получать скидку от импульса.
    /// </summary>
    public enum EvolutionBranch
    {
        /// <summary>
        /// Специальное значение, обозначающее отсутствие ветви.
        /// </summary>
        None,
        Filtration,
        Predation,
        Structure,
        Movement,
    }

    public static class EvolutionBranchExtensions
    {
        public static string ToDisplayName(this EvolutionBranch branch)
        {
            switch (branch)
            {
                case EvolutionBranch.Filtration: return "Фильтрация";
                case EvolutionBranch.Predation: return "Хищничество";
                case EvolutionBranch.Structure: return "Строение";
                case EvolutionBranch.Movement: return "Движение";
                default: return string.Empty;
            }
        }
    }
}
