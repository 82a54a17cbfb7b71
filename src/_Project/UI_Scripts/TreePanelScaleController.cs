/*
 * Steps the tree panel's uniform scale down or up by scaleStep when the two buttons are pressed,
 * stopping at minScale and maxScale, and shows the current scale as a whole percentage. The scale
 * is tracked in _currentScale and written to all three axes of treePanel on each step.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace _Project.UI_Scripts
{
    public class TreePanelScaleController : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField] private Button buttonLessScale;
        [SerializeField] private Button buttonMoreScale;

        [Header("Tree Panel")]
        [SerializeField] private RectTransform treePanel;

        [Header("Scale Settings")]
        [Range(0.5f, 0.7f)] [SerializeField] private float minScale = 0.5f;
        [Range(0.95f, 1.5f)] [SerializeField] private float maxScale = 1.0f;
        [Range(0.01f, 0.1f)] [SerializeField] private float scaleStep = 0.05f;

        [Header("Text for display of Current Scale")]
        [SerializeField] private TMP_Text currentScaleText;

        /// <summary>
        /// Starts at maxScale in Awake; the panel's own localScale is only written after the first
        /// button press.
        /// </summary>
        private float _currentScale;

        private void Awake()
        {
            buttonLessScale.onClick.AddListener(ScaleDown);
            buttonMoreScale.onClick.AddListener(ScaleUp);
            _currentScale = maxScale;
        }

        private void OnDestroy()
        {
            buttonLessScale.onClick.RemoveListener(ScaleDown);
            buttonMoreScale.onClick.RemoveListener(ScaleUp);
        }

        private void ScaleDown()
        {
            Debug.Log("Scale Down");
            // The step stops at minScale, so a step that does not divide the range ends exactly there.
            if (_currentScale <= minScale)
                return;
            _currentScale = Mathf.Max(minScale, _currentScale - scaleStep);
            treePanel.localScale = new Vector3(_currentScale, _currentScale, _currentScale);
            UpdateTextScale();
        }

        private void ScaleUp()
        {
            Debug.Log("Scale Up");
            if (_currentScale >= maxScale)
                return;
            _currentScale = Mathf.Min(maxScale, _currentScale + scaleStep);
            treePanel.localScale = new Vector3(_currentScale, _currentScale, _currentScale);
            UpdateTextScale();
        }

        private void UpdateTextScale()
        {
            // F0 rounds to a whole percent, so 0.95 shows as "95%".
            currentScaleText.text = $"{_currentScale * 100:F0}%";
        }
    }
}
