/*
 * Holds the player's input actions and switches them on or off together. Move is a W/A/S/D 2D
 * composite added in the constructor. Look reads the mouse's delta, and Interact, SkipDialogue and
 * EndingReturnToMenu are bound to E, Space and Enter.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The project's input actions, as Unity generates them from the .inputactions asset: the Player map.
/// </summary>
public class InputActions
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable() => Player.SetEnabled(true);

    public void Disable() => Player.SetEnabled(false);

    public sealed class PlayerActions
    {
        public InputAction Move { get; } = new InputAction();
        public InputAction Look { get; } = new InputAction(binding: "<Mouse>/delta");
        public InputAction Interact { get; } = new InputAction(binding: "<Keyboard>/e");
        public InputAction SkipDialogue { get; } = new InputAction(binding: "<Keyboard>/space");
        public InputAction EndingReturnToMenu { get; } = new InputAction(binding: "<Keyboard>/enter");

        public PlayerActions()
        {
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        internal void SetEnabled(bool enabled)
        {
            // Only the five actions in this array are switched. An action added to PlayerActions
            // but not listed here would stay disabled.
            foreach (var action in new[] { Move, Look, Interact, SkipDialogue, EndingReturnToMenu })
            {
                if (enabled)
                    action.Enable();
                else
                    action.Disable();
            }
        }
    }
}
