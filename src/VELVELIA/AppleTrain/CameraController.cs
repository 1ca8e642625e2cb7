/*
 * Turns look input into first-person rotation. HandleInput accumulates a target in degrees, with x
 * as yaw and y as pitch. Each Update eases the noise-free rotation toward that target with
 * SmoothDamp and advances two Perlin offsets by time. It then writes yaw plus sway to the body and
 * pitch plus sway to the head. Noise is added only at write time, so it never builds up in the
 * stored rotation, and Awake randomises the offsets so instances sway differently.
 */
using UnityEngine;

namespace VELVELIA.AppleTrain
{
    public sealed class CameraController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Transform _body;
        [SerializeField] private Transform _head;

        [Header("Params")]
        [SerializeField] private float _lookSpeed = 5f;
        [SerializeField] private float _smoothTime = 1f;

        [Range(0, 90)]
        [SerializeField] private float _lookXLimit = 75f;

        [Header("Noise Settings")]
        [SerializeField] private Vector2 _amplitude = new(5f, 5f);
        [SerializeField] private Vector2 _noiseSpeed = new(0.5f, 0.5f); // скорость изменения шума

        private Vector2 _target;
        private Vector2 _velocity;

        private Vector2 _rotationWithoutNoise;
        private Vector2 _noiseOffset;

        #region Public Methods

        public void HandleInput(Vector2 input)
        {
            Vector2 inputMultiplier = new(input.x, -input.y);
            Vector2 target = _target + inputMultiplier * _lookSpeed;
            // Only pitch is clamped, so yaw grows freely. With _lookSpeed 5 and input.y -20 the
            // step is +100, so from 0 the pitch stops at 75.
            target.y = Mathf.Clamp(target.y, -_lookXLimit, _lookXLimit);

            _target = target;
        }

        #endregion

        #region Unity Event Functions

        private void Awake() => InitPerlinNoiseOffset();

        private void Update()
        {
            UpdateRotation();
            UpdateNoiseOffset();

            var noiseX = CalculateNoise(_noiseOffset.x, _amplitude.x);
            var noiseY = CalculateNoise(_noiseOffset.y, _amplitude.y);

            ApplyRotation(noiseX, noiseY);
        }

        #endregion

        #region Private Methods

        private void ApplyRotation(float noiseX, float noiseY)
        {
            _body.rotation = Quaternion.Euler(0, _rotationWithoutNoise.x + noiseX, 0);
            _head.localRotation = Quaternion.Euler(_rotationWithoutNoise.y + noiseY, 0, 0);
        }

        private void UpdateRotation() =>
            _rotationWithoutNoise = Vector2.SmoothDamp(_rotationWithoutNoise, _target, ref _velocity, _smoothTime);

        private void UpdateNoiseOffset()
        {
            _noiseOffset.x += Time.deltaTime * _noiseSpeed.x;
            _noiseOffset.y += Time.deltaTime * _noiseSpeed.y;
        }

        private void InitPerlinNoiseOffset()
        {
            _noiseOffset.x = Random.Range(0f, 100f);
            _noiseOffset.y = Random.Range(0f, 100f);
        }

        /// <summary>
        /// PerlinNoise1D gives roughly 0 to 1, which is mapped to -1 to 1 and then scaled, so
        /// amplitude 5 sways about ±5 degrees.
        /// </summary>
        private static float CalculateNoise(float offset, float amplitude)
            => (Mathf.PerlinNoise1D(offset) * 2f - 1f) * amplitude;

        #endregion
    }
}
