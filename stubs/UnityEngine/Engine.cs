// Stand-in for the Unity engine, written for this project so that its code builds and runs as .NET:
// the host's frame loop and editor repaint (Engine), and the console and gizmo output src/ uses.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        /// <summary>
        /// One frame: Start once on each behaviour not yet started, then Update on each.
        /// </summary>
        public static void Frame()
        {
            MonoBehaviour[] behaviours = GameObject.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (started.Add(behaviour)) Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
        }

        /// <summary>
        /// An editor repaint: OnDrawGizmos on each behaviour.
        /// </summary>
        public static void DrawGizmos()
        {
            foreach (MonoBehaviour behaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
            {
                Call(behaviour, "OnDrawGizmos");
            }
        }

        /// <summary>
        /// Forgets the scene.
        /// </summary>
        public static void Clear()
        {
            scene.Clear();
            started.Clear();
        }

        // The messages are private in the behaviours, and a subclass inherits its base's.
        static void Call(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(behaviour, null);
                    return;
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Console.WriteLine("Gizmos line from " + from + " to " + to + " in " + color);
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            Console.WriteLine("Gizmos wire sphere at " + center + " radius " + radius + " in " + color);
        }
    }
}
