// Stand-in for Unity's UI components. A Text that changes while it is shown, or is shown with
// text the player has not seen yet, prints "[ui] <object>: <text>"; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        string content = string.Empty;
        [System.NonSerialized]
        string shown;

        public string text
        {
            get { return content; }
            set
            {
                content = value ?? string.Empty;
                if (enabled && go.activeInHierarchy)
                {
                    Show();
                }
            }
        }

        void Show()
        {
            if (!string.IsNullOrEmpty(content) && content != shown)
            {
                shown = content;
                Debug.Print("ui", name + ": " + content);
            }
        }

        internal override void OnEngineEnable()
        {
            Show();
        }
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Outline : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}
