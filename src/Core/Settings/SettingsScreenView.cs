using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using TMPro;

namespace LORMEVIA.Core.Settings
{
    /// <summary>
    /// View экрана настроек: два ползунка громкости, подпись процентов
    /// и ряд кнопок выбора языка (на каждый язык — своя кнопка).
    ///
    /// Слайдер привязывается не по указанию значения в сцене (значения
    /// зависят от сохранений игрока), а при появлении панели. MonoBehaviour
    /// подключается к объектам экрана через Inspector.
    /// </summary>
    public class SettingsScreenView : MonoBehaviour
    {
        [SerializeField] private Slider masterVolumeSlider;
        [SerializeField] private TMP_Text masterVolumeValueText;

        [SerializeField] private Slider musicVolumeSlider;
        [SerializeField] private TMP_Text musicVolumeValueText;

        [SerializeField] private List<LanguageButton> languageButtons = new List<LanguageButton>();

        private void OnEnable()
        {
            SyncVolumeFromService();

            masterVolumeSlider.onValueChanged.AddListener(OnMasterVolumeChanged);
            musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChanged);

            foreach (LanguageButton entry in languageButtons)
            {
                string code = entry.localeCode;
                entry.button.onClick.AddListener(() => G.SettingsService.SetLanguage(code));
            }

            G.LocalizationService.LocaleChanged += OnLocaleChanged;
            G.LocalizationService.Ready += RefreshLanguageButtons;
            RefreshLanguageButtons();
        }

        private void OnDisable()
        {
            masterVolumeSlider.onValueChanged.RemoveListener(OnMasterVolumeChanged);
            musicVolumeSlider.onValueChanged.RemoveListener(OnMusicVolumeChanged);

            foreach (LanguageButton entry in languageButtons)
                entry.button.onClick.RemoveAllListeners();

            G.LocalizationService.LocaleChanged -= OnLocaleChanged;
            G.LocalizationService.Ready -= RefreshLanguageButtons;

            G.SettingsService.Save();
        }

        /// <summary>
        /// Ползунки и текст привязываются по фактическому значению сервиса,
        /// а не по указанному в сцене.
        /// </summary>
        private void SyncVolumeFromService()
        {
            SettingsService settings = G.SettingsService;

            SetupSlider(masterVolumeSlider, settings.MasterVolume);
            SetupSlider(musicVolumeSlider, settings.MusicVolume);

            UpdatePercentText(masterVolumeValueText, settings.MasterVolume);
            UpdatePercentText(musicVolumeValueText, settings.MusicVolume);
        }

        /// <summary>
        /// Кнопка текущего языка неактивна — нельзя «выбрать» уже выбранное.
        /// До готовности локалей смена языка не может примениться, поэтому
        /// все кнопки неактивны.
        /// </summary>
        private void RefreshLanguageButtons()
        {
            LocalizationService localization = G.LocalizationService;

            string selectedCode = localization.IsReady
                ? localization.CurrentLocale.Identifier.Code
                : null;

            foreach (LanguageButton entry in languageButtons)
            {
                entry.button.interactable = localization.IsReady
                                            && entry.localeCode != selectedCode;
            }
        }

        /// <summary>
        /// Границы — на случай, если в Inspector ползунок не настроен.
        /// Значение записывается без события — обратная связь в сервис
        /// не нужна.
        /// </summary>
        private static void SetupSlider(Slider slider, float value)
        {
            slider.minValue = 0f;
            slider.maxValue = 1f;
            slider.wholeNumbers = false;
            slider.SetValueWithoutNotify(value);
        }

        private void OnLocaleChanged(Locale locale)
        {
            RefreshLanguageButtons();
        }

        private void OnMasterVolumeChanged(float value)
        {
            G.SettingsService.SetMasterVolume(value);
            UpdatePercentText(masterVolumeValueText, value);
        }

        private void OnMusicVolumeChanged(float value)
        {
            G.SettingsService.SetMusicVolume(value);
            UpdatePercentText(musicVolumeValueText, value);
        }

        private static void UpdatePercentText(TMP_Text text, float value)
        {
            if (text != null)
                text.text = $"{Mathf.RoundToInt(value * 100f)}%";
        }

        [Serializable]
        private class LanguageButton
        {
            public Button button;
            public string localeCode;
        }
    }
}
