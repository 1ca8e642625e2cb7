/*
 * Raises a scene-wired UnityEvent on every trigger entry, with no check on which collider entered.
 */
using UnityEngine;
using UnityEngine.Events;

namespace VELVELIA.AppleTrain
{
    public sealed class AreaTrigger : MonoBehaviour
    {
        [SerializeField] private UnityEvent _onEnter;

        #region Unity Event Functions

        private void OnTriggerEnter(Collider other) =>
            _onEnter?.Invoke();

        #endregion
    }
}
