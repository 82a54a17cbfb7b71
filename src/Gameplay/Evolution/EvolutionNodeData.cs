namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Описание одного узла дерева эволюции, хранящееся только в памяти.
    /// </summary>
    public class EvolutionNodeData
    {
        public string Id;
        public string DisplayName;
        public string Category;
        public float GeneticsCost;
        public string[] RequiredNodeIds;
        public bool IsStarter;
    }
}
