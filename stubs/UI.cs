// Stand-in for Unity's UI, event system and analytics service: not Unity. The UI keeps what the
// scripts set; the event system answers what the host sets; analytics events are written as one
// tagged line to standard output and sent nowhere.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : MonoBehaviour
    {
        public ColorBlock colors;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// <summary>Set by the host: whether the pointer is over a UI element.</summary>
        public bool pointerOverGameObject;

        /// <summary>The mouse is pointer -1.</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>Touches are pointers 0 and up, and the mouse is seen only while no finger is down.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerOverGameObject && (pointerId < 0 ? Input.touchCount == 0 : pointerId < Input.touchCount);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            foreach (var pair in eventData) parts.Add(pair.Key + "=" + pair.Value);
            Engine.Print("unity-analytics", customEventName + " " + string.Join(", ", parts));
        }
    }
}
