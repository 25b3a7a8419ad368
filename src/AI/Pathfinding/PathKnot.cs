/*
 * Holds one search node: its position, the chain of knots before it, and the cost value used to
 * pick the next unchecked knot.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    [System.Serializable]
    public class PathKnot
    {
        public float value;
        public Vector3 position = Vector3.zero;
        public int pathknotsBefore;
        public List<PathKnot> before;
        public bool isChecked;
        public static float extraForDiagonal = 1f;
        public bool foundTarget;
        public PathKnot shortCut;
        public PathKnot(List<PathKnot> before, Vector3 position, int distToStart, int distToTarget, bool diagonal)
        {
            this.before = before;
            this.pathknotsBefore = before.Count;
            // The loop adds 1, plus extraForDiagonal when diagonal, for each earlier knot. For
            // example, with 3 and 4 steps, two knots before and a straight move, the cost is
            // 3+4+2+2 = 11.
            float newval = (distToStart + distToTarget + (diagonal ? extraForDiagonal : 0) + this.pathknotsBefore);
            foreach (PathKnot k in before)
            {
                newval += 1 + (diagonal ? extraForDiagonal : 0);
            }
            this.value = newval;
            this.position = position;
        }
    }
}
