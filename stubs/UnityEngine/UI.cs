// Part of the stand-in for the Unity engine: UnityEngine.UI components (state only; nothing is drawn).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        float fill = 1;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }

        // The Image on the same object, as the editor wires a new Button.
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
    }
}
