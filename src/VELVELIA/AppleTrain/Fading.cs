/*
 * Fades an Image's alpha in coroutines. StartFading sets the caption and raises alpha to 1 at
 * _fadeSpeed per second. StartUnfading forces alpha to 1 and lowers it to 0 at _unfadeSpeed per
 * second. Each call starts its own coroutine, and the calls don't stop one another.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VELVELIA.AppleTrain
{
    public sealed class Fading : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _image;
        [SerializeField] private float _fadeSpeed = 1f;
        [SerializeField] private float _unfadeSpeed = 0.3f;

        #region Public Methods

        public void StartFading(string text) => StartCoroutine(FadingRoutine(text));

        public void StartUnfading() => StartCoroutine(UnfadingRoutine());

        #endregion

        #region Coroutines

        private IEnumerator FadingRoutine(string text)
        {
            _text.SetText(text);
            var color = _image.color;
            while (color.a < 1f)
            {
                yield return null;
                color.a += _fadeSpeed * Time.deltaTime;
                _image.color = color;
            }
        }

        private IEnumerator UnfadingRoutine()
        {
            var color = _image.color;
            // Starts from fully opaque whatever the current colour; at 0.3 per second, reaching
            // clear takes about 3.3 seconds.
            color.a = 1f;
            while (color.a > 0f)
            {
                yield return null;
                color.a -= _unfadeSpeed * Time.deltaTime;
                _image.color = color;
            }
        }

        #endregion
    }
}
