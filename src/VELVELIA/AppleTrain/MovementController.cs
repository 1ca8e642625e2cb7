/*
 * Moves a CharacterController with eased horizontal speed and a fixed fall speed. HandleInput
 * turns 2D input into a world direction relative to this transform, scaled by _walkingSpeed, and
 * stores it as the target. Each Update eases the current velocity toward that target with
 * SmoothDamp, sets a downward y while airborne, then moves by velocity times deltaTime.
 */
using UnityEngine;

namespace VELVELIA.AppleTrain
{
    public sealed class MovementController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private CharacterController _characterController;

        [Header("Params")]
        [SerializeField] private float _walkingSpeed = 5f;
        [SerializeField] private float _gravity = 9.8f;
        [SerializeField] private float _smoothTime = 0.3f;

        private Vector3 _currentMovement;
        private Vector3 _movementTarget;
        private Vector3 _movementVelocity;

        #region Public Methods

        public void HandleInput(Vector2 input)
        {
            Vector3 inputMultiplier = new(input.x, 0, input.y);
            Vector3 target = transform.TransformDirection(inputMultiplier);
            _movementTarget = _walkingSpeed * target;
        }

        public void ResetMovement()
        {
            // The SmoothDamp velocity is zeroed too, so leftover momentum cannot restart motion.
            _currentMovement = Vector3.zero;
            _movementTarget = Vector3.zero;
            _movementVelocity = Vector3.zero;
        }

        #endregion

        #region Unity Event Methods

        private void Update()
        {
            UpdateHorizontalMovement();
            ApplyGravity();
            ApplyMovement();
        }

        #endregion

        #region Private Methods

        private void UpdateHorizontalMovement() =>
            _currentMovement = Vector3.SmoothDamp(_currentMovement, _movementTarget, ref _movementVelocity, _smoothTime);

        private void ApplyGravity()
        {
            // Falling speed is constant, not accelerating: y becomes -9.8 units per second while
            // airborne. Once grounded, SmoothDamp eases y back toward the target's y.
            if (_characterController.isGrounded == false)
                _currentMovement.y = -_gravity;
        }

        private void ApplyMovement() => _characterController.Move(_currentMovement * Time.deltaTime);

        #endregion
    }
}
