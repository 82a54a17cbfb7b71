/*
 * Shows the current event's name, description, icon and remaining time. RefreshEventState runs on
 * each Changed to toggle the panel and fill in the texts, and Update calls RefreshCountdown every
 * frame for the timer.
 */
using LORMEVIA.AudioSystem;
using LORMEVIA.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Events
{
    // Панель с текущим событием (из GameEventSO)
    public class GameEventPanelView : MonoBehaviour
    {
        [SerializeField] private GameObject screenRoot;
        [SerializeField] private Image iconImage;
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private TMP_Text descriptionText;
        [SerializeField] private TMP_Text timeRemainingText;

        [Header("Audio")]
        [SerializeField] private SimpleAudioManager audioManager;
        [SerializeField] private AudioClip eventSpawnSound;
        [SerializeField] private AudioClip strategySelectSound;

        private int _strategyDuration = 20;
        private int _eventDuration = 10;

        private int _eventCountdown;

        private void OnEnable()
        {
            G.GameEventService.Changed += RefreshEventState;
            RefreshEventState();
        }

        private void OnDisable()
        {
            G.GameEventService.Changed -= RefreshEventState;
        }

        private void Update()
        {
            RefreshCountdown();
        }

        private void RefreshEventState()
        {
            var currentEvent = G.GameEventService.CurrentEvent;

            // The panel is visible in both Selection and Active, since CurrentEvent stays set from
            // the start of selection until the event ends.
            screenRoot.SetActive(currentEvent != null);

            if (currentEvent == null) return;

            titleText.text = currentEvent.DisplayName.GetLocalizedString();
            descriptionText.text = currentEvent.Description.GetLocalizedString();

            if (iconImage != null)
            {
                iconImage.sprite = currentEvent.Icon;
                iconImage.enabled = currentEvent.Icon != null;
            }

            RefreshCountdown();
        }

        private void RefreshCountdown()
        {
            var currentEvent = G.GameEventService.CurrentEvent;

            // Returns early in Waiting, so the label keeps its last text while the panel is
            // hidden.
            if (currentEvent == null) return;

            // The same label shows the selection timer during Selection and the event's duration
            // timer once Active; for example, 7.3 seconds left reads "8с".
            var timeRemaining = Mathf.CeilToInt(G.GameEventService.Phase == GameEventPhase.Selection
                ? G.GameEventService.SelectionTimeRemaining : G.GameEventService.ActiveEventTimeRemaining);
            timeRemainingText.text = $"{timeRemaining}с";
        }

    }
}
