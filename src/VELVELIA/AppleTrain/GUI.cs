/*
 * Front over the HUD. It picks one of three crosshair states (interaction cross, dot, or none),
 * sets the description text, and forwards fade requests to Fading.
 */
using TMPro;
using UnityEngine;

namespace VELVELIA.AppleTrain
{
    public sealed class GUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textInteractionDescription;

        [SerializeField] private GameObject _crossInteraction;
        [SerializeField] private GameObject _crossDot;

        [SerializeField] private Fading _fading;

        #region Public Methods

        public void StartFading(string text) => _fading.StartFading(text);

        public void StartUnfading() => _fading.StartUnfading();

        public void ShowDotCross()
        {
            // Clears the text; PlayerController calls SetDescriptionText right after this for
            // description-only objects.
            _textInteractionDescription.SetText(string.Empty);
            _crossInteraction.SetActive(false);
            _crossDot.SetActive(true);
        }

        public void SetDescriptionText(string text) => _textInteractionDescription.SetText(text);

        public void ShowInteractionCross(string interactionDescription)
        {
            _textInteractionDescription.SetText(interactionDescription);
            _crossInteraction.SetActive(true);
            _crossDot.SetActive(false);
        }

        /// <summary>
        /// Leaves the description text as it was; only the two cross objects are hidden.
        /// </summary>
        public void HideCross()
        {
            _crossInteraction.SetActive(false);
            _crossDot.SetActive(false);
        }

        #endregion
    }
}
