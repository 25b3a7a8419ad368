using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    /// <summary>
    /// These switches only take effect while Options.drawGizmos is on.
    /// </summary>
    [System.Serializable]
    public class GizmoOptions
    {
        public bool drawSearchRadius = true; // gizmo that shows search area
        public bool drawHitbox = true; // gizmo that shows hitradius
        public bool drawPath = true; // gizmos drawing the found path
    }
}
