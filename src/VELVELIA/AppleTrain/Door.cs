/*
 * Two-state door. Each Interact flips _isOpened, raises the opening or closing event, plays the
 * sound and sets the Animator bool named by _openedParam to the new state. The hover text follows
 * the current state.
 */
using UnityEngine;
using UnityEngine.Events;

namespace VELVELIA.AppleTrain
{
    public sealed class Door : MonoBehaviour, IInteractable
    {
        [Header("References")]
        [SerializeField] private Animator _animator;
        [SerializeField] private AudioSource _audioSource;

        [Header("Params")]
        [SerializeField] private bool _isOpened = false;
        [SerializeField] private string _openedParam = "opened";

        [Header("Descriptions")]
        [SerializeField] private string _descriptionIfOpened;
        [SerializeField] private string _descriptionIfClosed;

        [Header("Events")]
        [SerializeField] private UnityEvent _onOpening;
        [SerializeField] private UnityEvent _onClosing;

        #region Unity Event Functions

        private void Start()
        {
            // Only an open start is pushed to the Animator; a closed door relies on the
            // parameter's default in the controller.
            if (_isOpened)
                _animator.SetBool(_openedParam, true);
        }

        #endregion

        #region Public Methods

        public void Interact()
        {
            // The state is flipped first, so event listeners and GetDescription already see the
            // new state.
            _isOpened = !_isOpened;

            if (_isOpened)
                _onOpening.Invoke();
            else
                _onClosing.Invoke();

            _audioSource.Play();
            _animator.SetBool(_openedParam, _isOpened);
        }

        public string GetDescription()
        {
            if (_isOpened)
                return _descriptionIfOpened;

            return _descriptionIfClosed;
        }

        #endregion
    }
}
