using LORMEVIA.MainMenu;
using LORMEVIA.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace LORMEVIA.Tests
{
    public class MenuTests : Host
    {
        private Button _start, _settings, _exit, _back;
        private GameObject _mainMenuScreen, _settingsScreen;

        private void BuildMainMenu()
        {
            Boot();
            var scene = Inactive("EntryMainMenuScene");
            _mainMenuScreen = Child(scene, "MainMenuScreen");
            _settingsScreen = Child(scene, "SettingsScreen");
            (_start, _settings, _exit, _back) = (Button(_mainMenuScreen), Button(_mainMenuScreen), Button(_mainMenuScreen), Button(_settingsScreen));
            Add<EntryMainMenu>(scene, ("_startButton", _start), ("_settingsButton", _settings), ("_exitButton", _exit),
                ("_mainMenuScreen", _mainMenuScreen), ("_settingsScreen", _settingsScreen), ("_settingsBackButton", _back));
            scene.SetActive(true);
        }

        [Fact]
        public void MainMenuStartLoadsTheGameplayScene()
        {
            BuildMainMenu();

            _start.onClick.Invoke();

            Assert.Equal("EntryGameplayScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MainMenuSettingsAndBackSwapTheScreens()
        {
            BuildMainMenu();
            Assert.False(_settingsScreen.activeSelf);

            _settings.onClick.Invoke();
            Assert.True(_settingsScreen.activeSelf);
            Assert.False(_mainMenuScreen.activeSelf);

            _back.onClick.Invoke();
            Assert.False(_settingsScreen.activeSelf);
            Assert.True(_mainMenuScreen.activeSelf);
        }

        [Fact]
        public void MainMenuExitQuitsTheApplication()
        {
            BuildMainMenu();
            bool quit = false;
            Application.quitting += () => quit = true;

            _exit.onClick.Invoke();

            Assert.True(quit);
        }

        [Fact]
        public void PauseMenuStopsTimeAsksBeforeLeavingAndRestoresTime()
        {
            Boot();
            var scene = Inactive("EntryGameplayScene");
            var screens = new GameObject[4];
            var fields = new (string, object)[15];
            string[] screenNames = { "pauseScreen", "settingsScreen", "mainMenuConfirmScreen", "exitConfirmScreen" };
            string[] buttonNames = { "openPauseButton", "returnToGameButton", "settingsButton", "mainMenuButton", "exitButton", "settingsBackButton",
                "mainMenuConfirmYesButton", "mainMenuConfirmNoButton", "exitConfirmYesButton", "exitConfirmNoButton" };
            var buttons = new System.Collections.Generic.Dictionary<string, Button>();
            for (int i = 0; i < 4; i++)
                fields[i] = (screenNames[i], screens[i] = Child(scene, screenNames[i]));
            for (int i = 0; i < buttonNames.Length; i++)
                fields[4 + i] = (buttonNames[i], buttons[buttonNames[i]] = Button(scene));
            fields[14] = ("mainMenuSceneName", "EntryGameScene");
            Add<PauseMenuController>(scene, fields);
            scene.SetActive(true);
            bool quit = false;
            Application.quitting += () => quit = true;
            void Shown(int index)
            {
                for (int i = 0; i < 4; i++)
                    Assert.Equal(i == index, screens[i].activeSelf);
                Assert.Equal(index < 0 ? 1f : 0f, Time.timeScale);
            }

            Shown(-1);
            foreach (var (button, screen) in new[] { ("openPauseButton", 0), ("settingsButton", 1), ("settingsBackButton", 0), ("mainMenuButton", 2),
                         ("mainMenuConfirmNoButton", 0), ("exitButton", 3), ("exitConfirmNoButton", 0), ("returnToGameButton", -1) })
            {
                buttons[button].onClick.Invoke();
                Shown(screen);
            }
            buttons["exitButton"].onClick.Invoke();
            buttons["exitConfirmYesButton"].onClick.Invoke();
            Assert.True(quit);
            Assert.Equal(1f, Time.timeScale);
            buttons["mainMenuButton"].onClick.Invoke();
            buttons["mainMenuConfirmYesButton"].onClick.Invoke();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("EntryGameScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PauseMenuSkipsUnassignedButtons()
        {
            Boot();
            var scene = Inactive("Pause");
            var pause = Child(scene);
            Add<PauseMenuController>(scene, ("pauseScreen", pause), ("settingsScreen", Child(scene)),
                ("mainMenuConfirmScreen", Child(scene)), ("exitConfirmScreen", Child(scene)));

            scene.SetActive(true);

            Assert.False(pause.activeSelf);
        }

        [Fact]
        public void ScreenOpenCloseControllerStartsHiddenOpensAndCloses()
        {
            var scene = Inactive("Scene");
            var screen = Child(scene, "Screen");
            Button open = Button(scene), close = Button(scene);
            Add<ScreenOpenCloseController>(scene, ("openButton", open), ("closeButton", close), ("screen", screen));
            scene.SetActive(true);
            Assert.False(screen.activeSelf);

            open.onClick.Invoke();
            Assert.True(screen.activeSelf);

            close.onClick.Invoke();
            Assert.False(screen.activeSelf);
        }
    }
}
