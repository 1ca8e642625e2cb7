/*
 * Generic interactable whose hover text is a fixed string and whose action is whatever the scene
 * wires into _onInteract.
 */
using UnityEngine;
using UnityEngine.Events;

namespace VELVELIA.AppleTrain
{
    public sealed class InteractableTrigger : MonoBehaviour, IInteractable
    {
        [SerializeField] private string _description;
        [SerializeField] private UnityEvent _onInteract;

        #region Public Methods

        public string GetDescription() => _description;

        public void Interact() => _onInteract?.Invoke();

        #endregion
    }
}
