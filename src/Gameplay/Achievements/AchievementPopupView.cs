/*
 * Shows a popup panel for each achievement that G.AchievementService reports through its Unlocked
 * event. OnUnlocked adds the achievement to a queue and starts the ShowQueue coroutine if none is
 * running. The coroutine shows one entry at a time through Show, waits, hides the panel, pauses,
 * and repeats until the queue is empty. _showRoutine also serves as the "already running" flag, so
 * it is cleared whenever the coroutine finishes or is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using LORMEVIA.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.Gameplay.Achievements
{
    // Показывает полученные достижения по очереди.
    public class AchievementPopupView : MonoBehaviour
    {
        [SerializeField] private GameObject panelRoot;
        [SerializeField] private Image iconImage;
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private TMP_Text descriptionText;

        [Header("Показ")]
        [SerializeField] private float displaySeconds = 5f;
        [SerializeField] private float pauseBetweenSeconds = 0.4f;

        [Header("Звук (необязательно)")]
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip unlockClip;

        private readonly Queue<AchievementSO> _queue = new Queue<AchievementSO>();
        /// <summary>
        /// Null when no display coroutine is running; OnUnlocked checks it so that a second
        /// coroutine is never started alongside the first.
        /// </summary>
        private Coroutine _showRoutine;

        private void OnEnable()
        {
            panelRoot.SetActive(false);
            G.AchievementService.Unlocked += OnUnlocked;
        }

        private void OnDisable()
        {
            G.AchievementService.Unlocked -= OnUnlocked;

            // Pending entries are discarded here and are not resumed on the next OnEnable.
            if (_showRoutine != null)
            {
                StopCoroutine(_showRoutine);
                _showRoutine = null;
            }
            _queue.Clear();
            if (panelRoot != null) panelRoot.SetActive(false);
        }

        private void OnUnlocked(AchievementSO achievement)
        {
            _queue.Enqueue(achievement);

            if (_showRoutine == null)
                _showRoutine = StartCoroutine(ShowQueue());
        }

        private IEnumerator ShowQueue()
        {
            // Realtime waits ignore Time.timeScale. With the defaults 5 and 0.4, three unlocks at
            // once appear at 0, 5.4 and 10.8 seconds, and the routine ends at 16.2. An unlock that
            // arrives during the final pause is still shown, because the loop checks the queue
            // again.
            while (_queue.Count > 0)
            {
                Show(_queue.Dequeue());
                yield return new WaitForSecondsRealtime(displaySeconds);
                panelRoot.SetActive(false);
                yield return new WaitForSecondsRealtime(pauseBetweenSeconds);
            }

            _showRoutine = null;
        }

        private void Show(AchievementSO achievement)
        {
            titleText.text = achievement.Title;
            descriptionText.text = achievement.Description;
            if (iconImage != null)
            {
                iconImage.sprite = achievement.Icon;
                // When the asset has no icon, the Image is hidden instead of showing an empty
                // sprite.
                iconImage.enabled = achievement.Icon != null;
            }
            panelRoot.SetActive(true);

            if (audioSource != null && unlockClip != null)
                audioSource.PlayOneShot(unlockClip);
        }

        // Быстрая проверка вёрстки из редактора: первое достижение из списка
        [ContextMenu("Показать первое достижение из списка (тест плашки)")]
        private void ShowFirstForTest()
        {
            // This goes straight to the queue, so the panel appears without the service marking
            // anything as unlocked.
            if (!Application.isPlaying || G.AchievementService.AllAchievements.Count == 0) return;
            OnUnlocked(G.AchievementService.AllAchievements[0]);
        }

        // Сбрасывает сохранённые достижения, чтобы условия сработали заново
        [ContextMenu("Сбросить все достижения (тест)")]
        private void ResetAchievementsForTest()
        {
            if (Application.isPlaying) G.AchievementService.ResetAll();
        }
    }
}
