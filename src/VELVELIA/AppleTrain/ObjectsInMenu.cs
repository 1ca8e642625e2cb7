/*
 * Hover-and-click menu item. The light and label start hidden; mouse enter shows them with a
 * sound, and mouse exit hides them. A click plays a sound, then loads the Forest scene or quits,
 * depending on the flags. With both flags set, both actions run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VELVELIA.AppleTrain
{
    public class ObjectsInMenu : MonoBehaviour
    {
        [SerializeField] private bool _start;
        [SerializeField] private bool _exit;

        [SerializeField] private AudioSource _audioOnEnter;
        [SerializeField] private AudioSource _audioOnClick;
        [SerializeField] private GameObject _text;
        [SerializeField] private Light _light;

        #region Unity Event Function

        private void Awake()
        {
            _light.enabled = false;
            _text.SetActive(false);
        }

        private void OnMouseEnter()
        {
            _light.enabled = true;
            _audioOnEnter.Play();
            _text.SetActive(true);
        }

        private void OnMouseExit()
        {
            _light.enabled = false;
            _text.SetActive(false);
        }

        private void OnMouseDown()
        {
            _audioOnClick.Play();

            if (_start)
                SceneManager.LoadScene("Forest");

            // Application.Quit has no effect in the editor.
            if (_exit)
                Application.Quit();
        }

        #endregion
    }
}
