/*
 * Shows one screen object from openButton and hides it from closeButton, starting hidden from
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORMEVIA.UI
{
    public class ScreenOpenCloseController : MonoBehaviour
    {
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameObject screen;

        private void Awake()
        {
            // Both buttons and the screen must be assigned, since Awake uses them without checks.
            openButton.onClick.AddListener(OpenScreen);
            closeButton.onClick.AddListener(CloseScreen);

            screen.SetActive(false);
        }

        private void OnDestroy()
        {
            // Unity reports destroyed objects as null, so these checks skip buttons already torn
            // down before this component.
            if (openButton != null)
            {
                openButton.onClick.RemoveListener(OpenScreen);
            }

            if (closeButton != null)
            {
                closeButton.onClick.RemoveListener(CloseScreen);
            }
        }

        private void OpenScreen()
        {
            screen.SetActive(true);
        }

        private void CloseScreen()
        {
            screen.SetActive(false);
        }
    }
}
