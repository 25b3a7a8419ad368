// Stand-in for the Unity engine, written for this project so that its code builds and runs as .NET:
// ray casts and overlap tests against the scene's BoxColliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box the ray enters within maxDistance. A ray that starts inside a box does
        /// not hit that box.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool hit = false;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            foreach (BoxCollider box in GameObject.FindObjectsOfType<BoxCollider>())
            {
                float[] lo = { box.min.x, box.min.y, box.min.z };
                float[] hi = { box.max.x, box.max.y, box.max.z };
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (d[i] == 0f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i];
                    float t2 = (hi[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter < 0f || enter > exit || enter > nearest) continue;
                nearest = enter;
                hit = true;
                hitInfo.point = origin + direction * enter;
                hitInfo.collider = box;
            }
            return hit;
        }

        /// <summary>
        /// The boxes whose nearest point lies within radius of position.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (BoxCollider box in GameObject.FindObjectsOfType<BoxCollider>())
            {
                Vector3 lo = box.min;
                Vector3 hi = box.max;
                Vector3 nearest = new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
                if (Vector3.Distance(position, nearest) <= radius) found.Add(box);
            }
            return found.ToArray();
        }
    }
}
