/*
 * Builds and runs the selection screen while GameEventService is in Selection. On each Changed,
 * Refresh shows or hides the screen and calls Build only when a different event is to be shown.
 * Build fills the left panel and replaces the strategy cards, wiring each card to SelectStrategy
 * with its index. Update refreshes the selection timer and plays the last-second sound once per
 * event.
 */
using LORMEVIA.AudioSystem;
using LORMEVIA.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Events
{
    // Центральная панель в фазе выбора: три карточки по таймеру.
    public class GameEventSelectionView : MonoBehaviour
    {
        [SerializeField] GameObject screenRoot;

        // Левая панель - полное описание события
        [Header("Левая панель - событие")]
        [SerializeField] private Image iconImage;
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private TMP_Text descriptionText;
        [SerializeField] private TMP_Text durationText;

        // Центральная панель - три стратегии
        [Header("Центральная панель - стратегии")]
        [SerializeField] private Transform cardsContainer;
        /// <summary>
        /// This array is indexed per strategy, so the event's strategy i uses prefab i.
        /// </summary>
        [SerializeField] private StrategyCardView[] cardPrefab;
        [SerializeField] private TMP_Text selectionTimeText;

        // Правая панель - если никакую стратегию не выбрали
        [Header("Правая панель - если ничего не выбрать")]
        [SerializeField] private TMP_Text noChoiceEffectText;
        [SerializeField] private TMP_Text noChoiceAdaptationText;

        [Header("Звуки выбора")]
        [SerializeField] private GameEventAudio gameEventAudio;

        private GameEventSO _shownEvent;
        /// <summary>
        /// Reset in Refresh for each newly built event, so the sound plays once per selection.
        /// </summary>
        private bool _lastSecondPlayed;

        private void OnEnable()
        {
            G.GameEventService.Changed += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            G.GameEventService.Changed -= Refresh;
        }

        private void Update()
        {
            if (G.GameEventService.Phase != GameEventPhase.Selection) return;
            selectionTimeText.text = $"{Mathf.CeilToInt(G.GameEventService.SelectionTimeRemaining)}с";

            // Fires on the first frame with 1 second or less left, for example at 0.98. Choosing
            // earlier leaves Selection, so Update returns above instead.
            if (_lastSecondPlayed || G.GameEventService.SelectionTimeRemaining > 1f) return;
            _lastSecondPlayed = true;
            gameEventAudio.PlaySelectionLastSecond();
        }

        private void Refresh()
        {
            var gameEventService = G.GameEventService;

            var shouldShow = gameEventService.Phase == GameEventPhase.Selection && gameEventService.CurrentEvent != null;

            screenRoot.SetActive(shouldShow);


            if (!shouldShow)
            {
                // Clearing this makes the next selection rebuild, even if the same event asset is
                // picked twice in a row.
                _shownEvent = null;
                return;
            }

            // Перестраиваем карточки только для нового события
            if (_shownEvent == gameEventService.CurrentEvent) return;
            // _lastSecondPlayed must be reset together with the rebuild; otherwise a second event
            // would stay silent in its last second.
            _shownEvent = gameEventService.CurrentEvent;
            _lastSecondPlayed = false;
            Build(_shownEvent);
        }

        private void Build(GameEventSO ev)
        {
            titleText.text = ev.DisplayName.GetLocalizedString();
            descriptionText.text = ev.Description.GetLocalizedString();

            // Shows whole seconds rounded up, with no unit suffix.
            durationText.text = $"{Mathf.CeilToInt(ev.DurationSeconds)}";

            iconImage.sprite = ev.Icon;
            iconImage.enabled = ev.Icon != null;

            noChoiceAdaptationText.text = $"+{ev.NoChoiceAdaptationPoints}";

            // Iterates backwards over the children. Destroy takes effect at the end of the frame,
            // so the old cards remain children until then.
            for (int i = cardsContainer.childCount - 1; i >= 0; i--)
            {
                Destroy(cardsContainer.GetChild(i).gameObject);
            }

            // With no strategies, the left and right panels are filled but no cards exist, so only
            // the timeout can end the selection.
            if (ev.Strategies == null) return;

            for (int i = 0; i < ev.Strategies.Length; i++)
            {
                // The loop variable is copied so each callback captures its own index; a click
                // selects first and then plays the sound.
                var index = i;
                var card = Instantiate(cardPrefab[index], cardsContainer);

                card.Setup(ev.Strategies[i], () =>
                {
                    // SelectStrategy raises Changed, which hides this screen before the sound
                    // plays.
                    G.GameEventService.SelectStrategy(index);
                    gameEventAudio.PlayStrategySelected();
                });
            }
        }
    }
}
