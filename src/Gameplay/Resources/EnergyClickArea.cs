/*
 * Follows the mouse with a circle whose on-screen diameter comes from _sizes at the current
 * click-area level, and on each left click collects every energy orb whose on-screen circle
 * overlaps it. Level 0 hides the circle and disables collection.
 */
using UnityEngine;

namespace LORMEVIA.Gameplay.Resources
{
    public class EnergyClickArea : MonoBehaviour
    {
        [Header("Visual")]
        [SerializeField] private RectTransform _circle;
        [SerializeField] private Canvas _canvas;

        [Header("Click area size in screen pixels")]
        [SerializeField] private float[] _sizes = { 0f, 32f, 64f, 128f };

        private int _level;

        private void Awake()
        {
            SetLevel(LORMEVIA.Core.G.EvolutionTreeService.TotalClickAreaLevel);
        }

        private void Update()
        {
            UpdateCirclePosition();

            if (Input.GetMouseButtonDown(0))
                CollectNearbyOrbs();
        }

        public void SetLevel(int level)
        {
            // Clamped into the table, e.g. level 7 with four sizes becomes 3 (128 px).
            _level = Mathf.Clamp(level, 0, _sizes.Length - 1);
            if (_circle == null)
                return;

            _circle.gameObject.SetActive(_level > 0);
            if (_level == 0)
                return;

            float size = _sizes[_level];
            float scale = _canvas != null ? _canvas.scaleFactor : 1f;
            // Sizes are in screen pixels, so they are divided by the canvas scale factor: 128 px
            // at factor 2 becomes 64 canvas units.
            _circle.sizeDelta = new Vector2(size / scale, size / scale);
        }

        private void UpdateCirclePosition()
        {
            if (_circle == null || _canvas == null)
                return;
            
            var parentRect = _circle.parent as RectTransform;
            if (parentRect == null)
                return;
            
            // Screen-space overlay canvases need a null camera for this conversion; other modes
            // use the canvas's world camera.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    parentRect,
                    Input.mousePosition,
                    _canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : _canvas.worldCamera,
                    out Vector2 localPoint))
            {
                _circle.localPosition = localPoint;
            }
        }

        private void CollectNearbyOrbs()
        {
            if (_level == 0)
                return;

            // Example: level 1 gives radius 16 px; an orb 40 px across on screen has radius 20, so
            // it is collected when the centres are within 36 px.
            float selectionRadius = _sizes[_level] * 0.5f;
            Vector2 circleCenter = Input.mousePosition;
            Camera cam = _canvas != null && _canvas.renderMode != RenderMode.ScreenSpaceOverlay
                ? _canvas.worldCamera
                : null;

            foreach (var orb in FindObjectsByType<EnergyOrb>(FindObjectsSortMode.None))
            {
                var orbRect = orb.transform as RectTransform;
                if (orbRect == null)
                    continue;

                Vector2 orbScreenCenter = RectTransformUtility.WorldToScreenPoint(cam,
                    orbRect.TransformPoint(orbRect.rect.center));
                float orbScreenRadius = GetScreenRadius(orbRect, cam);

                // An orb clicked directly also gets its own Button click, but its collected flag
                // stops a second Collected event.
                if (Vector2.Distance(circleCenter, orbScreenCenter) <= selectionRadius + orbScreenRadius)
                    orb.Collect();
            }
        }

        private float GetScreenRadius(RectTransform rect, Camera cam)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);

            Vector2 min = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
            Vector2 max = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);

            float width = Mathf.Abs(max.x - min.x);
            float height = Mathf.Abs(max.y - min.y);
            // GetWorldCorners gives bottom-left first and top-right third; the smaller side is
            // used, so a non-square orb counts as its inscribed circle.
            return Mathf.Min(width, height) * 0.5f;
        }
    }
}
