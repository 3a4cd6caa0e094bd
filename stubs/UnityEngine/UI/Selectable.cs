// Stand-in for the Unity engine: UnityEngine.UI Selectable, Button and InputField with onValueChanged (the host taps buttons through onClick.Invoke).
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
        string txt = "";
        OnChangeEvent change = new OnChangeEvent();

        // onValueChanged runs when the text changes
        public string text
        {
            get { return txt; }
            set
            {
                if (txt == value) return;
                txt = value;
                change.Invoke();
            }
        }

        public OnChangeEvent onValueChanged { get { return change; } }

        public class OnChangeEvent : UnityEvent
        {
        }
    }
}
