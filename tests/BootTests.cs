using System;
using LORMEVIA.Core;
using LORMEVIA.Core.DI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LORMEVIA.Tests
{
    public class BootTests : Host
    {
        [Fact]
        public void EntryGamePointRegistersEveryServiceAppliesSavedVolumesAndLoadsTheMainMenu()
        {
            PlayerPrefs.SetFloat("settings.masterVolume", 0.1f);
            PlayerPrefs.Save();

            Boot();

            foreach (var property in typeof(G).GetProperties())
                Assert.NotNull(property.GetValue(null));
            Assert.True(Mixer.GetFloat("MasterVolume", out float master));
            Assert.Equal(-20f, master, 3);
            Assert.True(Mixer.GetFloat("MusicVolume", out float music));
            Assert.Equal(0f, music, 3);
            Assert.Equal("EntryMainMenuScene", SceneManager.GetActiveScene().name);
            Assert.Equal(5, G.EvolutionTreeService.AllNodes.Count);
            Assert.Equal(6, G.AchievementService.AllAchievements.Count);
        }

        [Fact]
        public void ResolvingAServiceNeverRegisteredThrows()
        {
            var container = new ServiceContainer();
            container.Register("registered");

            Assert.Equal("registered", container.Resolve<string>());
            Assert.Throws<Exception>(() => container.Resolve<Uri>());
        }
    }
}
