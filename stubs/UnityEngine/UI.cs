// Stand-in for the Unity UI (UnityEngine.UI) and CanvasGroup: records of what is set; nothing is drawn.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float a = 1;
        public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Not abstract here, unlike Unity's Graphic, so it can be added on its own.
    /// </summary>
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }
}
