/*
 * Data asset for one achievement: the text and icon for the popup, a condition from
 * AchievementCondition with its Node or TargetValue, and the Id that decides its stored key.
 */
using LORMEVIA.Gameplay.Events;
using LORMEVIA.Gameplay.Evolution;
using UnityEngine;

namespace LORMEVIA.Gameplay.Achievements
{
    // Одно достижение = один ассет. Условие выбирается из заранее известных.
    // Новое достижение добавляется новым ассетом, без правки кода.
    [CreateAssetMenu(menuName = "LORMEVIA/Achievement", fileName = "Achievement")]
    public class AchievementSO : ScriptableObject
    {
        [Header("Что видит игрок")]
        public string Title;
        [TextArea]
        public string Description;
        public Sprite Icon;

        [Header("Условие получения")]
        public AchievementCondition Condition;

        [Tooltip("Нужна только для условия NodePurchased. Стартовые ноды не подходят: они куплены с самого начала.")]
        public EvolutionNodeSO Node;

        /// <summary>
        /// AchievementService raises values below 1 to 1, so 0 or a negative number behaves like 1.
        /// </summary>
        [Tooltip("Сколько раз или штук нужно. Для условия NodePurchased не используется.")]
        public int TargetValue = 1;

        [Header("Сохранение")]
        [Tooltip("Уникальный ключ, под которым запоминается получение. Если пусто, берётся имя файла. У разных достижений должен быть разным.")]
        public string Id;

        /// <summary>
        /// An empty or whitespace Id falls back to the asset name; assets that end up with the same
        /// key share one stored unlock flag.
        /// </summary>
        public string SaveKey => string.IsNullOrWhiteSpace(Id) ? name : Id;
    }
}
