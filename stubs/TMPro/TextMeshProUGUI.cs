// Stand-in for TextMesh Pro (TMPro.TextMeshProUGUI), plain: a UI label holding its text and colour.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
