/*
 * Keeps a small HUD in step with the game event service. Changed switches between the waiting and
 * active roots and sets the event title, while Update rewrites the countdown text every frame.
 */
using LORMEVIA.Core;
using TMPro;
using UnityEngine;

namespace LORMEVIA.Gameplay.Events
{
    public class GameEventHudView : MonoBehaviour
    {
        [Header("Ожидание")]
        [SerializeField] private GameObject waitingRoot;
        [SerializeField] private TMP_Text nextEventTimeText;

        [Header("Активное событие")]
        [SerializeField] private GameObject activeRoot;
        [SerializeField] private TMP_Text eventTitleText;
        [SerializeField] private TMP_Text eventTimeLeftText;

        private void OnEnable()
        {
            G.GameEventService.Changed += RefreshPhase;
            RefreshPhase();
        }

        private void OnDisable()
        {
            G.GameEventService.Changed -= RefreshPhase;
        }

        private void Update()
        {
            RefreshTimers();
        }

        private void RefreshPhase()
        {
            var gameEventService = G.GameEventService;

            // During Selection neither root is shown, because each one compares against a single
            // phase.
            waitingRoot.SetActive(gameEventService.Phase == GameEventPhase.Waiting);
            activeRoot.SetActive(gameEventService.Phase == GameEventPhase.Active);

            if (gameEventService.Phase == GameEventPhase.Active && eventTitleText != null)
            {
                // Active is only entered after an event was picked, and the event is cleared when
                // the phase leaves Active, so CurrentEvent is set here.
                eventTitleText.text = gameEventService.CurrentEvent.DisplayName.GetLocalizedString();
            }

            RefreshTimers();
        }

        private void RefreshTimers()
        {
            var gameEventService = G.GameEventService;

            if (gameEventService.Phase == GameEventPhase.Waiting)
            {
                // The value is rounded up, so it reads 1с until it reaches 0; for example, 4.2
                // seconds shows "5с".
                nextEventTimeText.text = $"{Mathf.CeilToInt(gameEventService.TimeUntilNextEvent)}с";
            }
            else if (gameEventService.Phase == GameEventPhase.Active)
            {
                eventTimeLeftText.text = $"{Mathf.CeilToInt(gameEventService.ActiveEventTimeRemaining)}с";
            }
        }
    }
}
