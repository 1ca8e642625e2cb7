/*
 * Central player hub. Each frame it forwards look and move input to CameraController and
 * MovementController, then casts the interaction ray and sets the crosshair through GUI. The
 * interact, skip and return-to-menu actions arrive as events. Three flags gate moving, looking and
 * interacting: dialogue starts clear some of them, the dialogue runner's completion restores all
 * three, and the end fade clears them and arms the return to the menu. Input actions are built and
 * subscribed in Awake, enabled with the component, and unsubscribed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Yarn.Unity;

namespace VELVELIA.AppleTrain
{
    public sealed class PlayerController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private CameraController _cameraController;
        [SerializeField] private MovementController _movementController;
        [SerializeField] private InteractorDetector _interactorDetector;
        [SerializeField] private GUI _gui;
        [SerializeField] private DialogueRunner _dialogueRunner;
        [SerializeField] private LineAdvancer _lineAdvancer;

        [Header("Flags")]
        [SerializeField] private bool _canMove = true;
        [SerializeField] private bool _canRotateCamera = true;
        [SerializeField] private bool _canInterract = true;

        private InputActions _inputActions;

        private bool _isEndFadingStart;
        private bool _isEndFadingEnded;

        #region Public Methods

        public void StartEndFading(string text)
        {
            // Arms the menu key that HandleEndingReturnToMenuInput checks.
            _isEndFadingStart = true;
            _canInterract = false;
            _canMove = false;
            _canRotateCamera = false;
            _gui.StartFading(text);
        }

        public void StartDialogue(string dialogueNode)
        {
            _canInterract = false;
            _canMove = false;
            _canRotateCamera = false;
            _dialogueRunner.StartDialogue(dialogueNode);
        }

        public void StartDialogueButCanMove(string dialogueNode)
        {
            // Only interaction is blocked, so the player can walk and look while lines play.
            _canInterract = false;
            _canMove = true;
            _canRotateCamera = true;
            _dialogueRunner.StartDialogue(dialogueNode);
        }

        #endregion

        #region Unity Event Functions

        private void Awake()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            // Must exist before OnEnable, which Unity calls right after Awake and which enables
            // these actions.
            _inputActions = new InputActions();
            SubscribeOnInputEvents();
        }

        /// <summary>
        /// Fading starts from opaque, so each scene opens with the screen image fading to clear.
        /// </summary>
        private void Start() => _gui.StartUnfading();

        private void OnDestroy() => UnsubscribeFromInputEvents();

        private void OnEnable() => _inputActions.Enable();

        private void OnDisable() => _inputActions.Disable();

        private void Update()
        {
            HandleCameraInput();
            HandleMovementInput();
            UpdateCrossView();
        }

        #endregion

        #region Unity Event Handlers

        private void HandleMovementInput()
        {
            // When movement is blocked, a zero input is still sent, so the character eases to a
            // stop instead of keeping its last target.
            Vector2 input = Vector2.zero;
            if (_canMove)
            {
                input = _inputActions.Player.Move.ReadValue<Vector2>();
            }
            _movementController.HandleInput(input);
        }

        private void HandleCameraInput()
        {
            // No call is made when blocked, so the camera settles on its last target.
            if (_canRotateCamera)
            {
                Vector2 input = _inputActions.Player.Look.ReadValue<Vector2>();
                _cameraController.HandleInput(input);
            }
        }

        private void HandleInteractionInput(InputAction.CallbackContext context)
        {
            // Detected comes from the last UpdateCrossView cast, which only runs while
            // _canInterract is true.
            if (_canInterract && _interactorDetector.IsDetected)
                _interactorDetector.Detected.Interact();
        }

        private void HandleSkipDialogueInput(InputAction.CallbackContext context)
        {
            // Hurry-up only works while a dialogue runs; otherwise the key is ignored.
            if (_dialogueRunner.IsDialogueRunning)
                _lineAdvancer.RequestLineHurryUp();
        }

        /// <summary>
        /// Subscribed permanently, but loads the menu only once the ending has started.
        /// </summary>
        private void HandleEndingReturnToMenuInput(InputAction.CallbackContext context)
        {
            if (_isEndFadingStart)
                SceneManager.LoadScene("Menu");
        }

        private void HandleDialogueCompleteEvent()
        {
            // Restores all three flags, whichever start method was used.
            _canInterract = true;
            _canMove = true;
            _canRotateCamera = true;
        }

        private void UpdateCrossView()
        {
            if (_canInterract)
            {
                _interactorDetector.CastRay();
                if (_interactorDetector.IsDetected)
                {
                    string interactionDescription = _interactorDetector.Detected.GetDescription();

                    // Description-only objects keep the dot cross but still show their text;
                    // anything else gets the interaction cross.
                    if (_interactorDetector.Detected is OnlyDescription)
                    {
                        _gui.ShowDotCross();
                        _gui.SetDescriptionText(interactionDescription);
                    }
                    else
                    {
                        _gui.ShowInteractionCross(interactionDescription);
                    }
                }
                else
                {
                    _gui.ShowDotCross();
                }
            }
            else
            {
                // No ray is cast here, so Detected keeps its last value until interaction resumes.
                _gui.HideCross();
            }
        }

        #endregion

        #region Private Methods

        private void SubscribeOnInputEvents()
        {
            _inputActions.Player.Interact.performed += HandleInteractionInput;
            _inputActions.Player.SkipDialogue.performed += HandleSkipDialogueInput;
            _inputActions.Player.EndingReturnToMenu.performed += HandleEndingReturnToMenuInput;
            // Added in Awake, so _dialogueRunner must already be assigned; it is removed in
            // OnDestroy along with the input handlers.
            _dialogueRunner.onDialogueComplete.AddListener(HandleDialogueCompleteEvent);
        }

        private void UnsubscribeFromInputEvents()
        {
            _inputActions.Player.Interact.performed -= HandleInteractionInput;
            _inputActions.Player.SkipDialogue.performed -= HandleSkipDialogueInput;
            _inputActions.Player.EndingReturnToMenu.performed -= HandleEndingReturnToMenuInput;
            _dialogueRunner.onDialogueComplete.RemoveListener(HandleDialogueCompleteEvent);
        }
        #endregion
    }
}
