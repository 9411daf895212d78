/*
 * Each frame, after Update, points an arrow at the edge of the screen toward the current
 * checkpoint while that checkpoint is outside the camera view. The arrow is hidden when the
 * checkpoint is visible or when there is no current checkpoint. The checkpoint position is
 * converted to viewport coordinates and clamped to a pixel position on the screen border. The
 * arrow is then turned in the screen plane along the line between that position and the screen
 * centre.
 */
using UnityEngine;
using Dordevel.InGameEnvironments;

namespace Dordevel.UserInterface
{
    public class DirectionArrowUiCanvas : MonoBehaviour
    {
        [Header("General Settings:")]
        [SerializeField] private RectTransform directionArrow;

        [Header("Debug info:")]
        [SerializeField] private Transform targetTransform;
        /// <summary>
        /// Serialized only so the last computed values can be inspected.
        /// </summary>
        [SerializeField] private Vector3 targetViewportPosition;

        private Camera mainCamera;

        private void Awake()
        {
            mainCamera = Camera.main;
            // Moved to the end of its siblings so this canvas draws above them.
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// LateUpdate runs after every Update, so camera movement made this frame is already
        /// applied.
        /// </summary>
        private void LateUpdate()
        {
            if (CheckpointManager.Instance == null)
            {
                return;
            }

            if (CheckpointManager.Instance.CurrentCheckpoint == null)
            {
                directionArrow.gameObject.SetActive(false);
                return;
            }

            targetTransform = CheckpointManager.Instance.CurrentCheckpoint.transform;
            targetViewportPosition = mainCamera.WorldToViewportPoint(targetTransform.position);
            directionArrow.gameObject.SetActive(!IsTargetOnScreen(targetViewportPosition));

            directionArrow.position = GetClampedScreenPosition(targetViewportPosition);
            // The rotation is computed from the already clamped pixel position set on the line
            // above.
            directionArrow.rotation = GetArrowRotation(directionArrow.position);
        }

        private bool IsTargetOnScreen(Vector3 viewportCoords)
        {
            // A z of zero or less means the point is behind the camera; for example (0.5, 0.5, -3)
            // counts as off screen even though x and y are in range.
            return !(viewportCoords.x < 0f || viewportCoords.y < 0f || viewportCoords.x > 1f || viewportCoords.y > 1f || viewportCoords.z <= 0f);
        }

        private Vector3 GetClampedScreenPosition(Vector3 currentValue)
        {
            // Behind the camera the viewport x and y come out mirrored, so they are flipped. y is
            // then fixed at mid height and x is rounded to 0 or 1, which puts the arrow on the
            // left or right edge. Example: (0.3, 0.7, -5) becomes (0.7, 0.3, 6), then y = 0.5 and
            // x = 1, which is the right edge.
            if (currentValue.z < 0f)
            {
                currentValue = Vector3.one - currentValue;
                currentValue.y = 0.5f;
                currentValue.x = Mathf.Round(currentValue.x);
            }

            var normalizedX = Mathf.Clamp(currentValue.x, 0f, 1f);
            var normalizedY = Mathf.Clamp(currentValue.y, 0f, 1f);
            // Result is in pixels with z = 0; on a 1920x1080 screen, (1.2, 0.4) clamps to (1, 0.4)
            // and gives (1920, 432).
            return new Vector3(Mathf.RoundToInt(Screen.width * normalizedX), Mathf.RoundToInt(Screen.height * normalizedY));
        }

        private Quaternion GetArrowRotation(Vector3 arrowPosition)
        {
            // Vector from the arrow toward the screen centre.
            var direction = new Vector3(Screen.width, Screen.height) / 2 - arrowPosition;
            var rotation = Quaternion.LookRotation(direction.normalized, Vector3.forward);
            // Only the z and w components are kept, leaving a turn about the z axis so the arrow
            // stays in the screen plane.
            rotation.x = 0f;
            rotation.y = 0f;
            return rotation;
        }
    }
}
