/*
 * Holds one level's player, GUI, camera controller, camera and camera slot for
 * RecursionController, plus the camera pose saved when the level is left; Interact raises _onEnter
 * if one is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace VELVELIA.AppleTrain
{
    public sealed class RecursionLevel : MonoBehaviour, IInteractable
    {
        [Header("Stats")]
        [SerializeField] private int _numOfShownLvl;
        [SerializeField] private string _description;

        [Header("References")]
        public PlayerController Player;
        public GameObject GUI;
        public CameraController CameraController;
        public Transform PlaceForCamera;
        public Camera Camera;

        [Header("Enter Level Event")]
        [SerializeField] private UnityEvent _onEnter;

        [Header("Secondary references")]
        public Vector3 OriginalCameraPosition = Vector3.zero;
        public Quaternion OriginalCameraRotation = Quaternion.identity;

        public string GetDescription()
        {
            return _description;
        }

        public void Interact()
        {
            _onEnter?.Invoke();
        }

        public void SetDescription(string description)
        {
            _description = description;
        }
    }
}
