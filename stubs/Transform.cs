// Stand-in for the game engine (Unity): transforms, rect transforms, canvas, camera, 2D colliders
// and RectTransformUtility. No rotation: a position is the parent's position plus the local
// position times the parent's scale; with no camera a screen point is the world point.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(point, lossyScale);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                Vector3 origin = parent == null ? Vector3.zero : parent.position;
                Vector3 scale = parent == null ? Vector3.one : parent.lossyScale;
                localPosition = new Vector3(Divide(world.x - origin.x, scale.x), Divide(world.y - origin.y, scale.y), Divide(world.z - origin.z, scale.z));
            }
            Engine.Refresh(gameObject);
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class Collider2D : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.position;
            Vector3 scale = rect.lossyScale;
            localPoint = new Vector2((screenPoint.x - origin.x) / scale.x, (screenPoint.y - origin.y) / scale.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }
}
