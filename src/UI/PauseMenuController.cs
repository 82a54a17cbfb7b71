/*
 * Drives a pause overlay of four mutually exclusive screens: the pause screen, settings, and two
 * yes/no confirmations for leaving to the main menu or quitting. Every button handler routes
 * through Show, which activates exactly the requested screen, deactivates the others and, when
 * freezeGameWhilePaused is set, sets Time.timeScale to 0 while any screen is open and back to 1
 * when none is. Back and No return to the pause screen, so the game stays frozen until Return to
 * Game. Button wiring in Awake is undone in OnDestroy with the same method groups.
 */
using LORMEVIA.Core;
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.UI
{
    /// <summary>
    /// Меню паузы.
    /// </summary>
    public class PauseMenuController : MonoBehaviour
    {
        [Header("Пауза")]
        [SerializeField] private Button openPauseButton;
        [SerializeField] private GameObject pauseScreen;
        [SerializeField] private Button returnToGameButton;
        [SerializeField] private Button settingsButton;
        [SerializeField] private Button mainMenuButton;
        [SerializeField] private Button exitButton;

        [Header("Настройки")]
        [SerializeField] private GameObject settingsScreen;
        [SerializeField] private Button settingsBackButton;

        [Header("Подтверждение: выйти в главное меню")]
        [SerializeField] private GameObject mainMenuConfirmScreen;
        [SerializeField] private Button mainMenuConfirmYesButton;
        [SerializeField] private Button mainMenuConfirmNoButton;

        [Header("Подтверждение: выйти из игры")]
        [SerializeField] private GameObject exitConfirmScreen;
        [SerializeField] private Button exitConfirmYesButton;
        [SerializeField] private Button exitConfirmNoButton;

        [Tooltip("Сцена, которая загружается по «Да». EntryGameScene заново запускает игру с нуля, " +
                 "прогресс сбрасывается.")]
        [SerializeField] private string mainMenuSceneName = "EntryGameScene";

        [Header("Поведение")]
        [Tooltip("Пока открыт любой из экранов паузы, время в игре стоит (Time.timeScale = 0).")]
        [SerializeField] private bool freezeGameWhilePaused = true;

        private void Awake()
        {
            Bind(openPauseButton, OnOpenPauseClicked);
            Bind(returnToGameButton, OnReturnToGameClicked);
            Bind(settingsButton, OnSettingsClicked);
            Bind(settingsBackButton, OnSettingsBackClicked);
            Bind(mainMenuButton, OnMainMenuClicked);
            Bind(mainMenuConfirmNoButton, OnConfirmNoClicked);
            Bind(mainMenuConfirmYesButton, OnMainMenuConfirmed);
            Bind(exitButton, OnExitClicked);
            Bind(exitConfirmNoButton, OnConfirmNoClicked);
            Bind(exitConfirmYesButton, OnExitConfirmed);

            // Starts with every screen hidden and, if freezing is enabled, time running at normal
            // speed.
            Show(null);
        }

        private void OnDestroy()
        {
            Unbind(openPauseButton, OnOpenPauseClicked);
            Unbind(returnToGameButton, OnReturnToGameClicked);
            Unbind(settingsButton, OnSettingsClicked);
            Unbind(settingsBackButton, OnSettingsBackClicked);
            Unbind(mainMenuButton, OnMainMenuClicked);
            Unbind(mainMenuConfirmNoButton, OnConfirmNoClicked);
            Unbind(mainMenuConfirmYesButton, OnMainMenuConfirmed);
            Unbind(exitButton, OnExitClicked);
            Unbind(exitConfirmNoButton, OnConfirmNoClicked);
            Unbind(exitConfirmYesButton, OnExitConfirmed);

            // Не оставляем игру замороженной, если объект уничтожили при открытой паузе.
            if (freezeGameWhilePaused)
                Time.timeScale = 1f;
        }

        // --- Пауза ---

        private void OnOpenPauseClicked()
        {
            Show(pauseScreen);
        }

        private void OnReturnToGameClicked()
        {
            Show(null);
        }

        private void OnSettingsClicked()
        {
            Show(settingsScreen);
        }

        private void OnSettingsBackClicked()
        {
            Show(pauseScreen);
        }

        private void OnMainMenuClicked()
        {
            Show(mainMenuConfirmScreen);
        }

        private void OnExitClicked()
        {
            Show(exitConfirmScreen);
        }

        // --- Подтверждения ---

        private void OnConfirmNoClicked()
        {
            // Shared by both confirmation screens, so either No lands back on the pause screen.
            Show(pauseScreen);
        }

        private void OnMainMenuConfirmed()
        {
            // Time.timeScale is global and survives scene loads, so it is reset before the load
            // regardless of freezeGameWhilePaused; otherwise the loaded scene would start frozen.
            Time.timeScale = 1f;
            G.SceneLoader.Load(mainMenuSceneName);
        }

        private void OnExitConfirmed()
        {
            // Also reset before quitting; Application.Quit has no effect in the Unity editor,
            // where timeScale would otherwise stay at 0.
            Time.timeScale = 1f;
            Application.Quit();
        }

        /// <summary>
        /// Открывает ровно один из экранов паузы и занимает им PauseScreen.
        /// Любой переход заменяет экран, а не накладывается поверх.
        /// </summary>
        private void Show(GameObject screenToShow)
        {
            // The four screen fields must be assigned, since they are used without null checks;
            // passing null hides all four.
            pauseScreen.SetActive(screenToShow == pauseScreen);
            settingsScreen.SetActive(screenToShow == settingsScreen);
            mainMenuConfirmScreen.SetActive(screenToShow == mainMenuConfirmScreen);
            exitConfirmScreen.SetActive(screenToShow == exitConfirmScreen);

            // Opening settings or a confirmation from the pause screen keeps timeScale at 0,
            // because the argument is still non-null.
            if (freezeGameWhilePaused)
                Time.timeScale = screenToShow != null ? 0f : 1f;
        }

        /// <summary>
        /// A missing button is skipped, so an unassigned button simply has no handler; Unbind
        /// mirrors this.
        /// </summary>
        private static void Bind(Button button, UnityEngine.Events.UnityAction action)
        {
            if (button != null)
                button.onClick.AddListener(action);
        }

        private static void Unbind(Button button, UnityEngine.Events.UnityAction action)
        {
            if (button != null)
                button.onClick.RemoveListener(action);
        }
    }
}
