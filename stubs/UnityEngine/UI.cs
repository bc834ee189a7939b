// Stand-in for Unity's UI (UnityEngine.UI): Image, Slider and Text hold what they show.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
        public float maxValue = 1;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
    }
}
