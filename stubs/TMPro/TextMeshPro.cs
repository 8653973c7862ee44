// Stand-in for the TextMeshPro text components (TMPro): plain text holders with the formatting and height the scripts read.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;

        public string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        // Height of the text block: one line per line break, each 1.2 font sizes tall.
        public float preferredHeight
        {
            get
            {
                if (m_text.Length == 0) return 0f;
                int lines = m_text.Split('\n').Length;
                return lines * m_fontSize * 1.2f;
            }
        }

        public void SetText(string format, float arg0) => text = Format(format, arg0);
        public void SetText(string format, float arg0, float arg1) => text = Format(format, arg0, arg1);

        // "{n}" is the value as is; "{n:2}" gives two decimals; other specs ("{n:F1}") are number formats.
        private static string Format(string format, params float[] args)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                int close = c == '{' ? format.IndexOf('}', i) : -1;
                if (close < 0) { sb.Append(c); continue; }
                string inner = format.Substring(i + 1, close - i - 1);
                int colon = inner.IndexOf(':');
                string index = colon < 0 ? inner : inner.Substring(0, colon);
                if (!int.TryParse(index, out int n) || n < 0 || n >= args.Length) { sb.Append(c); continue; }
                string spec = colon < 0 ? "" : inner.Substring(colon + 1);
                if (spec.Length > 0 && int.TryParse(spec, out int decimals)) spec = "F" + decimals;
                sb.Append(args[n].ToString(spec, CultureInfo.InvariantCulture));
                i = close;
            }
            return sb.ToString();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
