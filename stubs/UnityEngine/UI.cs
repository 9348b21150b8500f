// Stand-in for the game engine's UI, not the engine itself: the host clicks a button by invoking
// its onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value;

        public void SetValueWithoutNotify(float input)
        {
            value = input;
        }
    }
}
