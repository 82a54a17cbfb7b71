/*
 * These tests check the settings feature from the screen down to persistence. Each test calls Boot
 * first, and a second Boot stands in for the next launch, which must pick up what was saved.
 * BuildSettingsScreen builds the screen view and fills its private fields by name through the host
 * helpers. Tests then drive the UI controls or the settings service directly. They assert on the
 * displayed text, the saved PlayerPrefs values, the mixer parameters and the selected locale.
 */
using System;
using System.Collections;
using LORMEVIA.Core;
using LORMEVIA.Core.Settings;
using LORMEVIA.Gameplay.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace LORMEVIA.Tests
{
    public class SettingsTests : Host
    {
        private GameObject _screen;
        private Slider _master, _music;
        private TMP_Text _masterText, _musicText;
        private Button _russian, _english;

        private void BuildSettingsScreen()
        {
            // The screen stays inactive until every field and language button is set, so the view
            // is only activated once fully wired.
            _screen = Inactive("SettingsScreen");
            _master = Add<Slider>(_screen);
            _music = Add<Slider>(_screen);
            _masterText = Text(_screen);
            _musicText = Text(_screen);
            _russian = Button(_screen);
            _english = Button(_screen);
            var view = Add<SettingsScreenView>(_screen, ("masterVolumeSlider", _master), ("masterVolumeValueText", _masterText),
                ("musicVolumeSlider", _music), ("musicVolumeValueText", _musicText));
            var buttons = Get<IList>(view, "languageButtons");
            foreach (var (button, code) in new[] { (_russian, "ru"), (_english, "en") })
            {
                // LanguageButton is a non-public nested type, so entries are made by reflection.
                // The true argument allows a non-public constructor, and the entries are added
                // through the untyped IList.
                var entry = Activator.CreateInstance(typeof(SettingsScreenView).GetNestedType("LanguageButton", System.Reflection.BindingFlags.NonPublic), true);
                Set(entry, "button", button);
                Set(entry, "localeCode", code);
                buttons.Add(entry);
            }
            _screen.SetActive(true);
        }

        [Fact]
        public void LanguageButtonSelectsTheLocaleAndASavedLanguageIsSelectedAtTheNextBoot()
        {
            Boot();
            BuildSettingsScreen();
            // With nothing saved, the first boot selects Russian, and the button for the current
            // language is disabled.
            Assert.Equal("ru", LocalizationSettings.SelectedLocale.Identifier.Code);
            Assert.False(_russian.interactable);
            Assert.True(_english.interactable);

            _english.onClick.Invoke();

            Assert.Equal("en", G.LocalizationService.CurrentLocale.Identifier.Code);
            Assert.False(_english.interactable);
            Assert.True(_russian.interactable);
            Assert.Equal("Drought", UnityEngine.Resources.Load<GameEventSO>("GameEvents/Drought").DisplayName.GetLocalizedString());

            // This reboot must restore English from the saved choice.
            Boot();

            Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        }
        [Fact]
        public void VolumeSlidersShowSetSaveAndReachTheMixer()
        {
            PlayerPrefs.SetFloat("settings.masterVolume", 0.5f);
            PlayerPrefs.SetFloat("settings.musicVolume", 0.25f);
            PlayerPrefs.Save();
            Boot();
            BuildSettingsScreen();
            Assert.Equal((0.5f, 0.25f), (_master.value, _music.value));
            // Volumes are shown as whole percentages, so 0.5 reads as "50%".
            Assert.Equal(("50%", "25%"), (_masterText.text, _musicText.text));

            _master.value = 0.1f;
            _music.value = 0f;

            Assert.Equal(("10%", "0%"), (_masterText.text, _musicText.text));
            Assert.Equal(0.1f, G.SettingsService.MasterVolume);
            Assert.Equal(0.1f, PlayerPrefs.GetFloat("settings.masterVolume"));
            Mixer.GetFloat("MasterVolume", out float master);
            Mixer.GetFloat("MusicVolume", out float music);
            // The expected values fit 20·log10(0.1) = -20 for master and -80 for a silent 0.
            // Master is rounded to three places because the float result may not be exactly -20.
            Assert.Equal((-20f, -80f), ((float)System.Math.Round(master, 3), music));

            _screen.SetActive(false);
            Boot();

            Assert.Equal((0.1f, 0f), (G.SettingsService.MasterVolume, G.SettingsService.MusicVolume));
        }

        [Fact]
        public void SettingsClampVolumesAndIgnoreAnEmptyOrUnchangedLanguage()
        {
            Boot();
            var settings = G.SettingsService;
            // Out-of-range values are clamped to 0–1, so 2 becomes 1 and -1 becomes 0.
            settings.SetMasterVolume(2f);
            settings.SetMusicVolume(-1f);
            Assert.Equal((1f, 0f), (settings.MasterVolume, settings.MusicVolume));

            // Setting "en" before subscribing makes the later "en" call an unchanged value. The
            // empty code and the repeat must both leave the counter at 0.
            settings.SetLanguage("en");
            int changes = 0;
            settings.LanguageChanged += () => changes++;
            settings.SetLanguage("");
            settings.SetLanguage("en");

            Assert.Equal(0, changes);
            Assert.Equal("en", settings.LanguageCode);
        }
    }
}
