// Stand-in for Unity's UI package (UnityEngine.UI): a Text keeps its text and a Slider its value; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
