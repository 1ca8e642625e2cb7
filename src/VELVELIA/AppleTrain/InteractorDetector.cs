/*
 * Finds what the player aims at. CastRay sends a ray from the camera through the viewport centre,
 * up to _distance, and keeps the hit collider's IInteractable, or null. Detected changes only when
 * CastRay runs.
 */
using UnityEngine;

namespace VELVELIA.AppleTrain
{
    public sealed class InteractorDetector : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private float _distance = 3f;

        #region Properties

        public bool IsDetected => Detected != null;
        public IInteractable Detected { get; private set; }

        #endregion

        #region Public Methods

        public void CastRay()
        {
            // Viewport coordinates run from 0 to 1, so (0.5, 0.5) is the screen centre.
            Vector2 dotInCenter = Vector2.one / 2;
            if (Physics.Raycast(_camera.ViewportPointToRay(dotInCenter), out var hit, _distance)
                && hit.collider.TryGetComponent(out IInteractable interactable))
            {
                Detected = interactable;
            }
            else
            {
                Detected = null;
            }
        }

        #endregion
    }
}
