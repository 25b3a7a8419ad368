/*
 * Holds a list of path knots and checks whether a moved dynamic obstacle blocks the segment
 * between two knots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriveVia.AI.Pathfinding
{
    public class Path
    {
        private List<PathKnot> knots = new List<PathKnot>();
        public Path(List<PathKnot> knots)
        {
            // Pathfinder passes null when the target is outside the search radius, so getPathList
            // can return null.
            this.knots = knots;
        }

        public List<PathKnot> getPathList()
        {
            return knots;
        }

        public bool blockedByDynamicObstacle(PathKnot knot1, PathKnot knot2)
        {
            // Searches the whole scene on every call, and only obstacles that have moved go on to
            // the raycast test.
            DynamicObstacle[] obstacles = GameObject.FindObjectsOfType<DynamicObstacle>();
            List<DynamicObstacle> moved = new List<DynamicObstacle>();
            bool anyMoved = false;
            foreach (DynamicObstacle obs in obstacles)
            {
                if (obs.moved())
                {
                    moved.Add(obs);
                    anyMoved = true;
                }
            }
            if (!anyMoved)
            {
                return false;
            }
            foreach(DynamicObstacle obs in moved)
            {
                if (obs.blocks(knot1, knot2))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
