// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): the widgets' values,
// and buttons whose onClick the host presses.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }

        // For a copied object: listeners on objects inside the copy call the copies.
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (var call in listeners)
            {
                var target = call.Target as Object;
                copy.listeners.Add(target != null && map.ContainsKey(target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map[target], call.Method)
                    : call);
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour { public string text = ""; }

    public class Image : MonoBehaviour { public Sprite sprite; }

    public class Button : MonoBehaviour { public UnityEvent onClick = new UnityEvent(); }

    public class InputField : MonoBehaviour { public string text = ""; }

    public class GridLayoutGroup : MonoBehaviour { }

    public class Slider : MonoBehaviour
    {
        float current;
        /// <summary>
        /// Changing these does not re-clamp the current value here, as Unity's Slider does.
        /// </summary>
        public float minValue = 0, maxValue = 1;
        public float value { get { return current; } set { current = Math.Max(minValue, Math.Min(maxValue, value)); } }
    }
}
