/*
 * Wires the main menu's Start, Settings and Exit buttons: Start hands the gameplay scene name to
 * G.SceneLoader.Load, Settings swaps the main menu screen for the settings screen and Back swaps
 * them back, and Exit quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using LORMEVIA.Core;

namespace LORMEVIA.MainMenu
{
    public class EntryMainMenu : MonoBehaviour
    {
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _settingsButton;
        [SerializeField] private Button _exitButton;

        [Header("Экран настроек")]
        [SerializeField] private GameObject _mainMenuScreen;
        [SerializeField] private GameObject _settingsScreen;
        [SerializeField] private Button _settingsBackButton;

        private void Awake()
        {
            _startButton.onClick.AddListener(OnStartClicked);
            _settingsButton.onClick.AddListener(OnSettingsClicked);
            _exitButton.onClick.AddListener(OnExitClicked);
            _settingsBackButton.onClick.AddListener(OnSettingsBackClicked);

            // Only the settings screen is hidden here; the main menu screen keeps whatever active
            // state it has in the scene.
            _settingsScreen.SetActive(false);
        }

        private void OnDestroy()
        {
            _startButton.onClick.RemoveListener(OnStartClicked);
            _settingsButton.onClick.RemoveListener(OnSettingsClicked);
            _exitButton.onClick.RemoveListener(OnExitClicked);
            _settingsBackButton.onClick.RemoveListener(OnSettingsBackClicked);
        }

        private void OnStartClicked()
        {
            // The scene name is fixed here rather than serialized, so renaming the scene means
            // changing this string.
            G.SceneLoader.Load("EntryGameplayScene");
        }

        private void OnSettingsClicked()
        {
            _mainMenuScreen.SetActive(false);
            _settingsScreen.SetActive(true);
        }

        private void OnSettingsBackClicked()
        {
            _settingsScreen.SetActive(false);
            _mainMenuScreen.SetActive(true);
        }

        private void OnExitClicked()
        {
            Debug.Log("[EntryMainMenu] Выход из игры.");
            // Application.Quit is ignored in the editor, so only the log line shows there.
            Application.Quit();
        }
    }
}
