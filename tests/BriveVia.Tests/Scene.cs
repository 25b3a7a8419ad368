using System;
using System.Collections.Generic;
using System.IO;
using BriveVia.AI.Pathfinding;
using UnityEngine;
using Xunit;

// The stand-in's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BriveVia.Tests
{
    /// <summary>
    /// Builds scenes of stand-in boxes and drives a Pathfinder with Engine.Frame, as the host does.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        protected Scene()
        {
            Engine.Clear();
        }

        public void Dispose()
        {
            Engine.Clear();
        }

        // A 40 x 1 x 40 box with its top at y = topY.
        protected static GameObject Ground(float topY = 0f)
        {
            return Box(new Vector3(0f, topY - 0.5f, 0f), new Vector3(40f, 1f, 40f), "Untagged");
        }

        protected static GameObject Box(Vector3 centre, Vector3 size, string tag = "Wall")
        {
            GameObject box = new GameObject("Box");
            box.tag = tag;
            box.transform.position = centre;
            box.AddComponent<BoxCollider>().size = size;
            return box;
        }

        protected static Pathfinder NewPathfinder()
        {
            Pathfinder pathfinder = new GameObject("Agent").AddComponent<Pathfinder>();
            pathfinder.obstacleTag = "Wall";
            pathfinder.limitationBy = limitationType.None;
            Engine.Frame();
            return pathfinder;
        }

        protected static Pathinfo Run(Pathfinder pathfinder, Vector3 start, Vector3 target)
        {
            Pathinfo result = null;
            pathfinder.findPath(start, target, info => result = info);
            for (int frame = 0; frame < 1000 && result == null; frame++)
            {
                Engine.Frame();
            }
            return result;
        }

        protected static List<Vector3> Positions(Pathinfo info)
        {
            return info.path.getPathList().ConvertAll(knot => knot.position);
        }

        // True when a segment of the path runs through any box.
        protected static bool CrossesABox(Pathinfo info)
        {
            List<Vector3> points = Positions(info);
            for (int i = 0; i + 1 < points.Count; i++)
            {
                RaycastHit hit;
                if (Physics.Raycast(points[i], (points[i + 1] - points[i]).normalized, out hit, Vector3.Distance(points[i], points[i + 1])))
                {
                    return true;
                }
            }
            return false;
        }

        // What the action writes to standard output and standard error.
        protected static string Output(Action action)
        {
            TextWriter oldOut = Console.Out;
            TextWriter oldError = Console.Error;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            Console.SetError(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }
            return writer.ToString();
        }

        protected static Vector3 V(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }
    }
}
