using System;

namespace LORMEVIA.Gameplay.Evolution
{
    /// <summary>
    /// Хранит, какой узел дерева сейчас выбран в интерфейсе, и уведомляет панель деталей об изменениях.
    /// </summary>
    public class EvolutionNodeSelectionService
    {
        public EvolutionNodeSO SelectedNode { get; private set; }

        public event Action Changed;

        public void Select(EvolutionNodeSO node)
        {
            if (SelectedNode == node)
            {
                return;
            }

            SelectedNode = node;
            Changed?.Invoke();
        }
    }
}
