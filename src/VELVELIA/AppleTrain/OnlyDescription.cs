/*
 * Supplies hover text only; Interact does nothing, and PlayerController shows it with the dot
 * cross.
 */
using UnityEngine;

namespace VELVELIA.AppleTrain
{
    public sealed class OnlyDescription : MonoBehaviour, IInteractable
    {
        [SerializeField] private string _description;

        #region Public Methods

        public string GetDescription() => _description;
        public void Interact() { }

        #endregion
    }
}
