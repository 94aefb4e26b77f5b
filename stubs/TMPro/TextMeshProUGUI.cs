// Stand-in for TextMeshPro's UI text: it holds its text and colour; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f);
    }
}
