// Stand-in for the Android native plug-in that AlleTro/Bridge.cs wraps: its event dispatcher and
// singleton base. Each singleton lives on an object of its own that survives scene loads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public string name;
        public object data;
    }

    public delegate void EventHandlerFunction();

    public delegate void DataEventHandlerFunction(CEvent e);

    public class EventDispatcher : MonoBehaviour
    {
        List<KeyValuePair<string, System.Delegate>> listeners = new List<KeyValuePair<string, System.Delegate>>();

        public void addEventListener(string eventName, EventHandlerFunction handler) { Add(eventName, handler); }

        public void addEventListener(string eventName, DataEventHandlerFunction handler) { Add(eventName, handler); }

        public void removeEventListener(string eventName, EventHandlerFunction handler) { Remove(eventName, handler); }

        public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Remove(eventName, handler); }

        void Add(string eventName, System.Delegate handler)
        {
            listeners.Add(new KeyValuePair<string, System.Delegate>(eventName, handler));
        }

        void Remove(string eventName, System.Delegate handler)
        {
            listeners.Remove(new KeyValuePair<string, System.Delegate>(eventName, handler));
        }

        /// <summary>Tells every listener of the event; those without a CEvent get no data.</summary>
        public void dispatch(string eventName, object data = null)
        {
            CEvent e = new CEvent { name = eventName, data = data };
            foreach (var listener in listeners.Where(l => l.Key == eventName).ToList())
            {
                if (listener.Value is EventHandlerFunction)
                {
                    ((EventHandlerFunction)listener.Value)();
                }
                else
                {
                    ((DataEventHandlerFunction)listener.Value)(e);
                }
            }
        }
    }
}

public class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : UnionAssets.FLE.EventDispatcher
{
    static T current;

    public static T instance
    {
        get
        {
            if (current == null)
            {
                current = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(current);
            }
            return current;
        }
    }
}
