// Stand-in for TextMesh Pro (TMPro.TMP_Text), which can't be had here: a replacement that holds a
// text; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
