using System.Collections.Generic;
using System.Linq;
using LORMEVIA.Core;
using LORMEVIA.Gameplay.Achievements;
using LORMEVIA.Gameplay.Evolution;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LORMEVIA.Tests
{
    public class AchievementTests : Host
    {
        private readonly List<string> _unlocked = new List<string>();

        public AchievementTests() => BootAndListen();

        private void BootAndListen()
        {
            Boot();
            G.AchievementService.Unlocked += a => _unlocked.Add(a.name);
        }

        private static void RunEvent(int strategy)
        {
            G.GameEventService.Tick(20f);
            if (strategy >= 0)
                G.GameEventService.SelectStrategy(strategy);
            else
                G.GameEventService.Tick(10f);
            G.GameEventService.Tick(30f);
        }

        [Fact]
        public void EachConditionUnlocksItsAchievementOnceAndARestartRemembersIt()
        {
            Buy("Cilia");
            Buy("Pseudopod");
            RunEvent(0);
            RunEvent(1);
            RunEvent(2);
            G.EvolutionTreeService.ResetProgress();
            Buy("Cilia");

            Assert.Equal(new[] { "FirstCilia", "TwoNodes", "Endurance", "Survivor", "Adaptation", "Caution" }, _unlocked);
            Assert.Equal(1, PlayerPrefs.GetInt("achievement.FirstCilia"));

            _unlocked.Clear();
            BootAndListen();
            Buy("Cilia");
            RunEvent(0);

            Assert.All(G.AchievementService.AllAchievements, a => Assert.True(G.AchievementService.IsUnlocked(a)));
            Assert.Empty(_unlocked);
        }

        [Fact]
        public void StartersAndNoChoiceEventsDoNotCountAndResetAllForgets()
        {
            RunEvent(-1);
            Buy("Cilia");
            Assert.Equal(new[] { "Survivor", "FirstCilia" }, _unlocked);

            G.AchievementService.ResetAll();

            Assert.DoesNotContain(G.AchievementService.AllAchievements, G.AchievementService.IsUnlocked);
            Assert.Equal(0, PlayerPrefs.GetInt("achievement.FirstCilia"));
        }

        [Fact]
        public void PopupShowsEachAchievementInTurnForRealTimeWithItsSound()
        {
            var scene = Inactive("Popup");
            var panel = Child(scene, "Panel");
            TMP_Text title = Text(panel), description = Text(panel);
            var source = Add<AudioSource>(scene);
            var clip = AudioClip.Create("unlock", 1f);
            var popup = Add<AchievementPopupView>(scene, ("panelRoot", panel), ("iconImage", Add<Image>(panel)), ("titleText", title),
                ("descriptionText", description), ("displaySeconds", 2f), ("pauseBetweenSeconds", 0.5f), ("audioSource", source), ("unlockClip", clip));
            scene.SetActive(true);
            Time.timeScale = 0f;

            Buy("Cilia");
            Buy("Pseudopod");
            Assert.Equal((true, "Первые реснички", "Откройте узел «Реснички»."), (panel.activeSelf, title.text, description.text));
            Frames(7, 0.25f);
            Assert.True(panel.activeSelf);
            Frames(1, 0.25f);
            Assert.False(panel.activeSelf);
            Frames(2, 0.25f);
            Assert.Equal((true, "Росток эволюции"), (panel.activeSelf, title.text));
            Assert.Equal(new[] { clip, clip }, source.played);
            Frames(8, 0.25f);
            Assert.False(panel.activeSelf);

            Call(popup, "ShowFirstForTest");
            Frames(2, 0.25f);
            Assert.Equal((true, G.AchievementService.AllAchievements[0].Title), (panel.activeSelf, title.text));
            Call(popup, "ResetAchievementsForTest");
            Assert.DoesNotContain(G.AchievementService.AllAchievements, G.AchievementService.IsUnlocked);

            scene.SetActive(false);
            Assert.False(panel.activeSelf);
        }
    }
}
