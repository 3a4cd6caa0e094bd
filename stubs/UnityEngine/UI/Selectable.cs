// Stand-in for the Unity engine: UnityEngine.UI Selectable, Button and InputField (the host taps buttons through onClick.Invoke).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        ButtonClickedEvent click = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return click; } }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
