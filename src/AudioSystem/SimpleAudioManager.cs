/*
 * Plays the serialized clips as an endless shuffled playlist on the required AudioSource, fading
 * each clip in from silence and back out. Awake takes the source and its current volume as the
 * fade target. Start shuffles a copy of the clip list and starts the loop coroutine, which
 * reshuffles whenever that copy runs out. Each pass sets the clip, fades in, waits out the middle
 * of the clip, fades out and stops the source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LORMEVIA.AudioSystem
{
    [RequireComponent(typeof(AudioSource))]
    public class SimpleAudioManager : MonoBehaviour
    {
        [Header("Настройки аудио")]
        [SerializeField] private List<AudioClip> audioClips = new List<AudioClip>(); // Лист клипов
        [SerializeField] private float fadeDuration = 1.5f; // Время затухания

        private AudioSource audioSource;
        private List<AudioClip> playlist = new List<AudioClip>();
        private int currentClipIndex = 0;
        private float targetVolume = 0.8f;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            // The Inspector volume on the AudioSource replaces the 0.8 default, so every fade-in
            // returns to that level.
            targetVolume = audioSource.volume;
        }

        private void Start()
        {
            // Without this return the loop would read playlist[0] from an empty list.
            if (audioClips.Count == 0)
            {
                Debug.LogWarning("Аудиоменеджер: Список треков пуст!");
                return;
            }

            PreparePlaylist();
            StartCoroutine(PlayAudioLoop());
        }

        private void PreparePlaylist()
        {
            // Копируем треки
            playlist = new List<AudioClip>(audioClips);
            
            // Алгоритм Фишера — Йетса
            for (int i = playlist.Count - 1; i > 0; i--)
            {
                // The integer Random.Range excludes its upper bound, so i + 1 lets an element stay
                // where it is; with three clips, i = 2 picks from 0..2 and i = 1 from 0..1.
                int randomIndex = Random.Range(0, i + 1);
                AudioClip temp = playlist[i];
                playlist[i] = playlist[randomIndex];
                playlist[randomIndex] = temp;
            }
            
            currentClipIndex = 0;
        }

        private IEnumerator PlayAudioLoop()
        {
            while (true)
            {
                if (currentClipIndex >= playlist.Count)
                {
                    PreparePlaylist(); 
                }

                AudioClip nextClip = playlist[currentClipIndex];
                currentClipIndex++;

                audioSource.clip = nextClip;
                audioSource.Play();

                yield return StartCoroutine(FadeSource(0f, targetVolume, fadeDuration));

                // A 60 s clip with a 1.5 s fade waits 57 s here, so the fade-out finishes near the
                // clip's end.
                yield return new WaitForSeconds(nextClip.length - fadeDuration * 2f);

                yield return StartCoroutine(FadeSource(targetVolume, 0f, fadeDuration));

                audioSource.Stop();
            }
        }

        private IEnumerator FadeSource(float startVolume, float endVolume, float duration)
        {
            float currentTime = 0f;
            while (currentTime < duration)
            {
                currentTime += Time.deltaTime;
                // On the last frame currentTime can pass duration, but Lerp clamps t to 0..1; a
                // zero duration skips the loop and the volume is set directly below.
                audioSource.volume = Mathf.Lerp(startVolume, endVolume, currentTime / duration);
                yield return null;
            }
            audioSource.volume = endVolume;
        }
    }
}
