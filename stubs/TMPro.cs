// A plain stand-in for the TMPro namespace of TextMesh Pro: a UI text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text;
    }
}
