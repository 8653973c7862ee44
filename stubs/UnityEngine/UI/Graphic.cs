// Stand-in for the engine's UI (UnityEngine.UI): plain components holding what the scripts show.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color _color = Color.white;
        public Color color { get => _color; set => _color = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;
        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }
}
