/*
 * Waits for Unity Localization to finish initializing, then marks itself ready, applies any saved
 * language code from SettingsService, subscribes to locale and settings changes, and raises Ready.
 * Until then CurrentLocale is null and AvailableLocales is empty. Every settings change reapplies
 * the saved code. Locale switches in the package are forwarded as LocaleChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace LORMEVIA.Core.Settings
{
    /// <summary>
    /// Обёртка над Localization-пакетом: применяет сохранённый язык и
    /// сообщает о его смене.
    /// </summary>
    public class LocalizationService
    {
        private readonly SettingsService _settings;

        public bool IsReady { get; private set; }
        public Locale CurrentLocale => IsReady ? LocalizationSettings.SelectedLocale : null;

        public IReadOnlyList<Locale> AvailableLocales
            => IsReady ? LocalizationSettings.AvailableLocales.Locales : Array.Empty<Locale>();

        /// <summary>Срабатывает один раз, когда локали настроены примененным языком.</summary>
        public event Action Ready;

        /// <summary>Срабатывает при смене языка.</summary>
        public event Action<Locale> LocaleChanged;

        public LocalizationService(SettingsService settings)
        {
            _settings = settings;

            var init = LocalizationSettings.InitializationOperation;
            // If initialization has already finished, OnInitialized runs inside the constructor
            // and Ready fires before anyone can subscribe, so callers should also check IsReady.
            if (init.IsDone)
                OnInitialized();
            else
                init.Completed += _ => OnInitialized();
        }

        private void OnInitialized()
        {
            IsReady = true;

            if (_settings.HasSavedLanguage)
                ApplyLanguage(_settings.LanguageCode);

            LocalizationSettings.SelectedLocaleChanged += OnSelectedLocaleChanged;
            // Changed fires for volume changes as well, and ApplyLanguage then leaves an unchanged
            // locale alone.
            _settings.Changed += OnLanguageChanged;

            Ready?.Invoke();
        }

        private void OnLanguageChanged()
        {
            if (_settings.HasSavedLanguage)
                ApplyLanguage(_settings.LanguageCode);
        }

        private void ApplyLanguage(string code)
        {
            // An unknown code gives a null locale and leaves the current selection as it is.
            var locale = LocalizationSettings.AvailableLocales.GetLocale(new LocaleIdentifier(code));
            if (locale != null && locale != LocalizationSettings.SelectedLocale)
                LocalizationSettings.SelectedLocale = locale;
        }

        private void OnSelectedLocaleChanged(Locale locale)
        {
            LocaleChanged?.Invoke(locale);
        }
    }
}
