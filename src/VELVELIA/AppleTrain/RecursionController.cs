/*
 * Moves control between nested levels in _allLvls by flying a level's camera for one second.
 * EnterNewLevel saves the current camera pose, disables that level's player, camera controller and
 * GUI, and flies the camera to the next level's PlaceForCamera; only when the flight ends does
 * CurrentLvl rise and the next level switch on. ExitLevel, also run by Escape above level 0, flies
 * the camera of _previousLevelIndex back and makes that level current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELVELIA.AppleTrain
{
    public sealed class RecursionController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private List<RecursionLevel> _allLvls;
        [SerializeField] private Animator _animator;
        [SerializeField] private string _param = "";

        /// <summary>
        /// Read by QTE, which accepts C only while this is 0.
        /// </summary>
        public int CurrentLvl = 0;

        private Coroutine _cameraMoveCoroutine;
        /// <summary>
        /// Trails CurrentLvl by one: entering from 0 and then from 1 gives previous 1 and
        /// CurrentLvl 2; one exit then gives previous 0 and CurrentLvl 1.
        /// </summary>
        private int _previousLevelIndex;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && CurrentLvl != 0)
            {
                ExitLevel();
            }
        }

        /// <summary>
        /// CurrentLvl + 1 must index _allLvls, because the finished flight enables that level.
        /// </summary>
        public void EnterNewLevel()
        {
            // Saved on the level being left, whose camera is the one that flies, so the return can
            // restore it exactly.
            _allLvls[CurrentLvl].OriginalCameraPosition = _allLvls[CurrentLvl].Camera.transform.position;
            _allLvls[CurrentLvl].OriginalCameraRotation = _allLvls[CurrentLvl].Camera.transform.rotation;
            _previousLevelIndex = CurrentLvl;

            _allLvls[CurrentLvl].Player.GetComponent<MovementController>().ResetMovement();
            _allLvls[CurrentLvl].Player.enabled = false;
            _allLvls[CurrentLvl].CameraController.enabled = false;
            _allLvls[CurrentLvl].GUI.SetActive(false);
            Debug.Log($"Отключен уровень {CurrentLvl}");

            // Stopping the old flight keeps two coroutines from driving the camera at once.
            if (_cameraMoveCoroutine != null)
            {
                StopCoroutine(_cameraMoveCoroutine);
            }
            _cameraMoveCoroutine = StartCoroutine(CameraChangePositionCoroutine());
        }

        public void ExitLevel()
        {
            _allLvls[CurrentLvl].Player.GetComponent<MovementController>().ResetMovement();
            _allLvls[CurrentLvl].Player.enabled = false;
            _allLvls[CurrentLvl].CameraController.enabled = false;
            _allLvls[CurrentLvl].GUI.SetActive(false);

            if (_cameraMoveCoroutine != null)
            {
                StopCoroutine(_cameraMoveCoroutine);
            }
            // Previous index 0 means this exit lands on level 0, the only case that clears the
            // animator bool.
            if (_previousLevelIndex == 0)
            {
                _animator.SetBool(_param, false);
            }
            _cameraMoveCoroutine = StartCoroutine(CameraReturnToOriginalPositionCoroutine());
        }

        private IEnumerator CameraChangePositionCoroutine()
        {
            Transform cameraTransform = _allLvls[_previousLevelIndex].Camera.transform;
            Vector3 originalPosition = _allLvls[_previousLevelIndex].OriginalCameraPosition;
            Quaternion originalRotation = _allLvls[_previousLevelIndex].OriginalCameraRotation;

            Vector3 targetPosition = _allLvls[CurrentLvl].PlaceForCamera.transform.position;
            Vector3 lookTarget = _allLvls[CurrentLvl].transform.position;

            float duration = 1.0f;
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                // SmoothStep eases progress: at 0.25 s smoothT is 0.15625, at 0.5 s it is 0.5, and
                // an overshooting last frame clamps to 1.
                float t = elapsedTime / duration;
                float smoothT = Mathf.SmoothStep(0f, 1f, t);

                cameraTransform.position = Vector3.Lerp(originalPosition, targetPosition, smoothT);
                // Recomputed from the moved position each frame, so the camera keeps facing the
                // next level's object along the path.
                Quaternion targetRotation = Quaternion.LookRotation(lookTarget - cameraTransform.position);
                cameraTransform.rotation = Quaternion.Slerp(originalRotation, targetRotation, smoothT);

                yield return null;
            }

            cameraTransform.position = targetPosition;
            cameraTransform.LookAt(lookTarget);

            // CurrentLvl changes only after the flight, so a flight stopped early leaves it
            // unchanged.
            CurrentLvl++;

            _allLvls[CurrentLvl].Player.enabled = true;
            _allLvls[CurrentLvl].CameraController.enabled = true;
            _allLvls[CurrentLvl].GUI.SetActive(true);

            Debug.Log($"Активирован уровень {CurrentLvl}");
            _cameraMoveCoroutine = null;
        }

        private IEnumerator CameraReturnToOriginalPositionCoroutine()
        {
            // Starts from the present pose, which may be mid-flight if an entry was stopped.
            Transform cameraTransform = _allLvls[_previousLevelIndex].Camera.transform;
            Vector3 currentPosition = cameraTransform.position;
            Quaternion currentRotation = cameraTransform.rotation;

            Vector3 originalPosition = _allLvls[_previousLevelIndex].OriginalCameraPosition;
            Quaternion originalRotation = _allLvls[_previousLevelIndex].OriginalCameraRotation;

            float duration = 1.0f;
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                float t = elapsedTime / duration;
                float smoothT = Mathf.SmoothStep(0f, 1f, t);

                cameraTransform.position = Vector3.Lerp(currentPosition, originalPosition, smoothT);
                cameraTransform.rotation = Quaternion.Slerp(currentRotation, originalRotation, smoothT);

                yield return null;
            }

            cameraTransform.position = originalPosition;
            cameraTransform.rotation = originalRotation;

            // The previous index then steps down, floored at 0, so successive exits unwind one
            // level each.
            CurrentLvl = _previousLevelIndex;

            if (_previousLevelIndex != 0)
            {
                _previousLevelIndex--;
            }

            _allLvls[CurrentLvl].Player.enabled = true;
            _allLvls[CurrentLvl].CameraController.enabled = true;
            _allLvls[CurrentLvl].GUI.SetActive(true);

            Debug.Log($"Возврат на уровень {CurrentLvl}");
            _cameraMoveCoroutine = null;
        }

        // Метод для мгновенной остановки и переключения камеры
        public void StopCameraMovement()
        {
            // Leaves the camera where it is and enables no level.
            if (_cameraMoveCoroutine != null)
            {
                StopCoroutine(_cameraMoveCoroutine);
                _cameraMoveCoroutine = null;
            }
        }
    }
}
