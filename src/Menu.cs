/*
 * Unlocks and shows the mouse cursor when the object awakes.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    private void Awake()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
