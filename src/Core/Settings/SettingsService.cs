using System;
using UnityEngine;
using UnityEngine.Audio;

namespace LORMEVIA.Core.Settings
{
    /// <summary>
    /// Хранит и применяет настройки: громкость мастера и музыки, язык.
    /// Громкость пишется в AudioMixer, язык лишь запоминается — применение
    /// локали живёт в LocalizationService.
    /// </summary>
    public class SettingsService
    {
        private const string MasterVolumeKey = "settings.masterVolume";
        private const string MusicVolumeKey = "settings.musicVolume";
        private const string LanguageKey = "settings.language";

        private const string MasterMixerParam = "MasterVolume";
        private const string MusicMixerParam = "MusicVolume";

        private const float DefaultMasterVolume = 1f;
        private const float DefaultMusicVolume = 1f;

        private const float minDb = -80f; // Чистая тишина

        private readonly AudioMixer _mixer;

        public float MasterVolume { get; private set; }
        public float MusicVolume { get; private set; }
        public string LanguageCode { get; private set; }
        public bool HasSavedLanguage => !string.IsNullOrEmpty(LanguageCode);

        /// <summary>Срабатывает при любом изменении настроек.</summary>
        public event Action Changed;

        /// <summary>Срабатывает только при смене языка.</summary>
        public event Action LanguageChanged;

        public SettingsService(AudioMixer mixer)
        {
            _mixer = mixer;

            MasterVolume = PlayerPrefs.GetFloat(MasterVolumeKey, DefaultMasterVolume);
            MusicVolume = PlayerPrefs.GetFloat(MusicVolumeKey, DefaultMusicVolume);
            LanguageCode = PlayerPrefs.GetString(LanguageKey, string.Empty);
        }

        /// <summary>
        /// Применяет сохранённые громкости к AudioMixer.
        /// </summary>
        public void ApplyAudio()
        {
            ApplyVolume(MasterMixerParam, MasterVolume);
            ApplyVolume(MusicMixerParam, MusicVolume);
        }

        public void SetMasterVolume(float value)
        {
            MasterVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(MasterVolumeKey, MasterVolume);
            ApplyVolume(MasterMixerParam, MasterVolume);
            Changed?.Invoke();
        }

        public void SetMusicVolume(float value)
        {
            MusicVolume = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(MusicVolumeKey, MusicVolume);
            ApplyVolume(MusicMixerParam, MusicVolume);
            Changed?.Invoke();
        }

        public void SetLanguage(string code)
        {
            if (string.IsNullOrEmpty(code) || code == LanguageCode)
                return;

            LanguageCode = code;
            PlayerPrefs.SetString(LanguageKey, code);
            Save();

            Changed?.Invoke();
            LanguageChanged?.Invoke();
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// AudioMixer принимает громкость в децибелах, UI и PlayerPrefs —
        /// линейное значение 0..1. Mathf.Log10(0) даёт -бесконечность и
        /// сломает микшер, поэтому для нуля ставим минимум.
        /// </summary>
        private void ApplyVolume(string parameter, float linear)
        {
            if (_mixer == null)
                return;

            float decibels = linear <= 0.0001f ? minDb : Mathf.Log10(linear) * 20f;
            _mixer.SetFloat(parameter, decibels);
        }
    }
}
