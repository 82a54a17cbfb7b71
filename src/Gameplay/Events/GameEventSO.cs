/*
 * Inspector-edited asset for one event type, loaded by GameEventService from Resources/GameEvents.
 * It supplies the panel text and icon, the strategy cards, the points for not choosing, and the
 * two phase lengths. It also holds multipliers that the service applies while the event is active.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace LORMEVIA.Gameplay.Events
{
    // Конфигурация одного типа событий. Каждое событие = панель эффектов +
    // три стратегии на выбор. Содержимое задаётся в инспекторе, без жёстко
    // прошитых типов событий.
    [CreateAssetMenu(menuName = "LORMEVIA/Game Event", fileName = "GameEvent")]
    public class GameEventSO : ScriptableObject
    {
        [Header("Отображение в панели события")]
        public LocalizedString DisplayName;
        public LocalizedString Description;
        public Sprite Icon;

        /// <summary>
        /// Card i is built from the prefab at the same index in GameEventSelectionView.cardPrefab,
        /// and that index is what SelectStrategy receives.
        /// </summary>
        [Header("Стратегии (по одной на карточку)")]
        public EventStrategy[] Strategies;

        /// <summary>
        /// NoChoiceAdaptationPoints are awarded when the selection timer runs out without a choice.
        /// </summary>
        [Header("Если игрок ничего не выбрал")]
        public int NoChoiceAdaptationPoints;

        [Header("Время")]
        [Tooltip("Сколько секунд игрок выбирает стратегию")]
        public float SelectionSeconds = 20f;
        [Tooltip("Сколько длится само событие")]
        public float DurationSeconds = 60f;

        // Множители к текущим механикам игры, пока событие активно.
        // 1 = без изменений.
        [Header("Эффекты — множители к текущим механикам (1 = без изменений)")]
        [Tooltip("Во сколько раз меняется расход энергии от популяции")]
        public float EnergyUpkeepMultiplier = 1f;
        /// <summary>
        /// GameEventService returns these values only while the phase is Active and 1 otherwise.
        /// </summary>
        [Tooltip("Во сколько раз меняется пассивный прирост генетики от популяции")]
        public float GeneticsGainMultiplier = 1f;
        [Tooltip("Во сколько раз меняется интервал между спавном сфер энергии (больше = реже, меньше пищи)")]
        public float OrbSpawnIntervalMultiplier = 1f;
        [Tooltip("Во сколько раз меняется энергия от одной сферы (меньше = другие особи 'подъедают' часть)")]
        public float EnergyPerOrbMultiplier = 1f;
    }
}
