// Stand-in for TextMeshPro, the game engine's text package: the UI text component holds its text only.
// Written from the game's calls.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}
