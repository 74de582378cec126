// Stand-in for the Unity engine: its host side, which runs the frames and builds the scenes that
// the host registers. The example and the tests drive the game through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Called with a scene's name to make that scene's objects.
        /// </summary>
        public static Action<string> SceneBuilder;
        public static string LoadedScene;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static string pendingScene;
        static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();

        /// <summary>
        /// Starts play in a fresh world with this scene, as the editor plays the open scene.
        /// </summary>
        public static void Open(string sceneName)
        {
            foreach (GameObject obj in objects)
            {
                obj.destroyed = true;
            }
            objects.Clear();
            contacts.Clear();
            Input.axes.Clear();
            Input.releasedButtons.Clear();
            pendingScene = null;
            Load(sceneName);
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        // GetButtonUp answers true for the next frame.
        public static void ReleaseButton(string buttonName)
        {
            Input.releasedButtons.Add(buttonName);
        }

        /// <summary>
        /// Runs one frame: Start, Update, trigger contacts, then a scene load asked for during the
        /// frame. Returns whether a scene was loaded.
        /// </summary>
        public static bool RunFrame()
        {
            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.gameObject.activeSelf)
                {
                    behaviour.started = true;
                    behaviour.SendMessage("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // An object hidden earlier in this frame gets no Update.
                if (behaviour.gameObject.activeSelf)
                {
                    behaviour.SendMessage("Update");
                }
            }
            CheckContacts();
            Input.releasedButtons.Clear();

            if (pendingScene == null)
            {
                return false;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject obj in objects)
            {
                obj.destroyed |= !obj.kept;
            }
            objects.RemoveAll(obj => obj.destroyed);
            Load(sceneName);
            return true;
        }

        static void Load(string sceneName)
        {
            LoadedScene = sceneName;
            SceneBuilder(sceneName);
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.activeSelf)
                {
                    foreach (Component component in obj.components)
                    {
                        if (component is MonoBehaviour)
                        {
                            behaviours.Add((MonoBehaviour)component);
                        }
                    }
                }
            }
            return behaviours;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both objects of each pair of colliders that began to overlap,
        /// each taken as a unit cube round its position.
        /// </summary>
        static void CheckContacts()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject obj in objects)
            {
                Collider collider = obj.GetComponent<Collider>();
                if (obj.activeSelf && (collider != null))
                {
                    colliders.Add(collider);
                }
            }

            HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
            for (int first = 0; first < colliders.Count; first++)
            {
                for (int second = first + 1; second < colliders.Count; second++)
                {
                    Collider a = colliders[first];
                    Collider b = colliders[second];
                    if (Overlap(a.transform.position, b.transform.position))
                    {
                        touching.Add((a.gameObject, b.gameObject));
                        if (!contacts.Contains((a.gameObject, b.gameObject)))
                        {
                            Trigger(a.gameObject, b);
                            Trigger(b.gameObject, a);
                        }
                    }
                }
            }
            contacts = touching;
        }

        static bool Overlap(Vector3 a, Vector3 b)
        {
            return (Math.Abs(a.x - b.x) < 1.0f) && (Math.Abs(a.y - b.y) < 1.0f) && (Math.Abs(a.z - b.z) < 1.0f);
        }

        static void Trigger(GameObject obj, Collider other)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    ((MonoBehaviour)component).SendMessage("OnTriggerEnter", other);
                }
            }
        }
    }
}
