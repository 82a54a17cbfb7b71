/*
 * Plays one-shot sounds for the event selection screen: one when a strategy is chosen, and one
 * when the selection timer reaches its last second. Both go through Play.
 */
using UnityEngine;

namespace LORMEVIA.Gameplay.Events
{
    public class GameEventAudio : MonoBehaviour
    {
        // Выбрали стратегию из трёх
        [Header("Audio Clips")]
        [SerializeField] private AudioClip strategySelectedClip;
        // Последняя секунда таймера выбора без решения
        [SerializeField] private AudioClip selectionLastSecondClip;


        [Header("Audio Source")]
        [SerializeField] private AudioSource audioSource;

        public void PlayStrategySelected()
        {
            Play(strategySelectedClip);
        }

        public void PlaySelectionLastSecond()
        {
            Play(selectionLastSecondClip);
        }

        private void Play(AudioClip clip)
        {
            // A missing clip or AudioSource simply skips the sound.
            if (clip == null || audioSource == null) return;
            audioSource.PlayOneShot(clip);
        }
    }
}
