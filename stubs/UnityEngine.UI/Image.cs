// Stand-in for UnityEngine.UI's Image: a coloured rectangle on the canvas.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
