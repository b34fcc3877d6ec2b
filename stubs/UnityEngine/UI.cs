// Stands in for the Unity engine (the host that loads the game's scripts): the UI components and the
// event system's pointer check that the scripts call. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1;
        float current;

        /// <summary>Kept within minValue and maxValue.</summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public BaseInputModule currentInputModule = new BaseInputModule();
    }

    public class BaseInputModule
    {
        /// <summary>The pointers that the device's side has put on the UI.</summary>
        public readonly HashSet<int> pointersOnUI = new HashSet<int>();

        public bool IsPointerOverGameObject(int pointerId) => pointersOnUI.Contains(pointerId);
    }
}
