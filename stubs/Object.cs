// Stand-in for the Unity engine: objects, components and behaviours, as far as src/ uses them.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool kept;

        /// <summary>
        /// Keeps the object's game object when a scene load destroys the others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            if (component != null)
            {
                target = component.gameObject;
            }
            target.kept = true;
        }

        // True for a live object, false for null or one destroyed by a scene load.
        public static implicit operator bool(Object obj)
        {
            return (obj != null) && !obj.Destroyed;
        }

        internal virtual bool Destroyed
        {
            get { return destroyed; }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal override bool Destroyed
        {
            get { return gameObject.destroyed; }
        }
    }

    /// <summary>
    /// Its Awake, Start, Update and OnTriggerEnter are found by name, as the engine finds them.
    /// </summary>
    public class MonoBehaviour : Component
    {
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        internal bool started;

        internal void SendMessage(string name, params object[] args)
        {
            string key = GetType().FullName + "." + name;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            if (method != null)
            {
                method.Invoke(this, args);
            }
        }
    }

    /// <summary>
    /// A trigger volume: a unit cube round its object's position.
    /// </summary>
    public class Collider : Component
    {
    }
}
