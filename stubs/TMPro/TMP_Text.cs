// Stand-in for TextMeshPro's text components (TMPro): the text, its colour and how many letters show.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int maxVisibleCharacters = 99999;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
