// Stand-in for Unity's UI package (UnityEngine.UI): plain components that hold what the game's
// scripts set, so the host can show and click them. No layout or drawing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 40;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 spacing;
        public Vector2 cellSize = new Vector2(75, 75);
    }
}
