// Stand-in for the Unity engine: game objects and their transforms, with no parenting.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform = new Transform();

        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        /// <summary>
        /// Only sets the flag: unlike Unity, no OnEnable or OnDisable reaches the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// Awake runs at once, as the engine runs it for a component added to an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            // Unity also sends OnEnable after Awake here; this stub sends Awake only.
            if ((behaviour != null) && active)
            {
                behaviour.SendMessage("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds active objects only, as the engine does.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject obj in Engine.objects)
            {
                if (obj.active && (obj.name == name))
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag no object carries just gives an empty array here, where Unity throws for a tag not
        /// defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject obj in Engine.objects)
            {
                if (obj.active && (obj.tag == tag))
                {
                    found.Add(obj);
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Without parenting, the local angles are the world angles.
    /// </summary>
    public class Transform
    {
        public Vector3 position;
        public Vector3 eulerAngles;

        public Vector3 localEulerAngles
        {
            get { return eulerAngles; }
            set { eulerAngles = value; }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
