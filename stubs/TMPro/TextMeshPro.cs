// Stand-in for TextMesh Pro: a text that is only held, not drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}
