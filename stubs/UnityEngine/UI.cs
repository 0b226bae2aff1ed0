// Stand-in for the game engine's UI components (Button, Text, Image, InputField, Slider): they hold values
// only; a click is onClick.Invoke(). Written from the game's calls.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable = true;

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
