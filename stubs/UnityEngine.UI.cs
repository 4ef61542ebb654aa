// A plain stand-in for Unity's UnityEngine.UI namespace: a button that can be clicked and a text.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        // A copy gets its own onClick, with the listeners the original had.
        internal override Component Clone()
        {
            Button copy = (Button)base.Clone();
            copy.onClick = new UnityEvent();
            copy.onClick.listeners.AddRange(onClick.listeners);
            return copy;
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
