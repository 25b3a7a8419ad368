// Stand-in for the Unity engine, written for this project so that its code builds and runs as .NET:
// objects, components and the attributes src/ uses. Every GameObject joins the scene that Engine keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PropertyAttribute : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class Transform
    {
        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform = new Transform();
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.scene)
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class MonoBehaviour : Component
    {
        // Nothing here starts a coroutine, so there is nothing to stop.
        public void StopCoroutine(string methodName)
        {
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// An axis-aligned box of the given size, centred on its transform's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal Vector3 min { get { return transform.position - size * 0.5f; } }
        internal Vector3 max { get { return transform.position + size * 0.5f; } }
    }
}
