/*
 * Moves a creature inside a UI rectangle, bouncing off its edges, and bends its path toward the
 * nearest energy orb in proportion to the evolution tree's organism seek bonus. Each Update
 * refreshes the target, then moves by a blend of wander direction and target direction; a 2D
 * trigger with an object tagged EnergyOrb eats it. Initialize must run before the first Update,
 * since movement reads the area and speed it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using LORMEVIA.Core;

namespace LORMEVIA.Gameplay.OrbEaters
{
    public class OrbEater : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private RectTransform _movementArea;
        private float _speed;
        private Vector2 _size;
        private Vector2 _direction;
        private float _eatDistance;
        private const float RetargetInterval = 0.25f;
        private Resources.EnergyOrb _targetOrb;
        private bool _hasTarget;
        private float _retargetTimer;

        private void Awake()
        {
            _rectTransform = (RectTransform)transform;
        }

        public void Initialize(RectTransform movementArea, float speed, Vector2 size, float eatDistance)
        {
            _movementArea = movementArea;
            _speed = speed;
            _size = size;
            _eatDistance = eatDistance;
            // insideUnitCircle can return the zero vector, whose normalization is zero, so right
            // is used instead to keep the creature moving.
            _direction = UnityEngine.Random.insideUnitCircle.normalized;

            if (_direction == Vector2.zero)
                _direction = Vector2.right;
        }

        private void Update()
        {
            // Clamped to 0–1: at 0 seeking is switched off entirely and at 1 the creature heads
            // straight at its target.
            float seekStrength = Mathf.Clamp01(G.EvolutionTreeService.TotalOrganismSeekBonus);
            UpdateTarget(seekStrength);
            Move(seekStrength);
        }

        private void Move(float seekStrength)
        {
            Vector2 position = _rectTransform.anchoredPosition;
            position += GetMoveDirection(seekStrength) * _speed * Time.deltaTime;

            Rect bounds = _movementArea.rect;
            // Positions are taken relative to the area's centre, inset by half the creature's
            // size; an 800-wide area and 100-wide creature give x in [-350, 350], and an area
            // smaller than the creature pins it to 0.
            float maxX = Mathf.Max(0f, (bounds.width / 2f) - (_size.x / 2f));
            float maxY = Mathf.Max(0f, (bounds.height / 2f) - (_size.y / 2f));

            if (position.x <= -maxX)
            {
                position.x = -maxX;
                _direction.x = Mathf.Abs(_direction.x);
            }
            else if (position.x >= maxX)
            {
                position.x = maxX;
                _direction.x = -Mathf.Abs(_direction.x);
            }

            if (position.y <= -maxY)
            {
                position.y = -maxY;
                _direction.y = Mathf.Abs(_direction.y);
            }
            else if (position.y >= maxY)
            {
                position.y = maxY;
                _direction.y = -Mathf.Abs(_direction.y);
            }

            _rectTransform.anchoredPosition = position;
        }

        private void UpdateTarget(float seekStrength)
        {
            if (seekStrength <= 0f)
            {
                _targetOrb = null;
                _hasTarget = false;
                return;
            }

            _retargetTimer -= Time.deltaTime;

            // _hasTarget separates a target Unity has since destroyed, which now compares equal to
            // null, from never having had one, so an eaten target triggers an immediate search
            // instead of waiting out the timer.
            bool targetWasDestroyed = _hasTarget && _targetOrb == null;
            if (_retargetTimer > 0f && !targetWasDestroyed)
                return;

            _retargetTimer = RetargetInterval;
            _targetOrb = FindNearestOrb();
            _hasTarget = _targetOrb != null;
        }

        private Resources.EnergyOrb FindNearestOrb()
        {
            Resources.EnergyOrb[] orbs = FindObjectsByType<Resources.EnergyOrb>(FindObjectsSortMode.None);
            Resources.EnergyOrb nearestOrb = null;
            float nearestDistance = float.MaxValue;
            Vector2 currentPosition = transform.position;

            foreach (Resources.EnergyOrb orb in orbs)
            {
                float distance = Vector2.Distance(currentPosition, orb.transform.position);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestOrb = orb;
                }
            }

            return nearestOrb;
        }

        private Vector2 GetMoveDirection(float seekStrength)
        {
            if (seekStrength <= 0f || _targetOrb == null)
                return _direction;

            Vector2 towardsOrb = (Vector2)_targetOrb.transform.position - (Vector2)transform.position;
            // Example: with seekStrength 0.5, wander direction (1,0) and the orb straight left at
            // (-1,0), the blend is (0,0), so the near-zero check below falls back to heading
            // straight at the orb.
            Vector2 direction = Vector2.Lerp(_direction, towardsOrb.normalized, seekStrength);

            if (direction.sqrMagnitude <= 0.0001f)
                return towardsOrb.normalized;

            return direction.normalized;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Debug.Log($"OrbEater collided with {other.name}");
            if (!other.gameObject.CompareTag("EnergyOrb"))
                return;

            // Passing true lets Collected listeners tell a creature's meal from a player click.
            Resources.EnergyOrb orb = other.gameObject.GetComponent<Resources.EnergyOrb>();
            if (orb != null)
                orb.Collect(true);
        }
    }
}
