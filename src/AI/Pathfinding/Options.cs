using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    [System.Serializable]
    public class Options
    {
        /// <summary>
        /// Pathfinder logs only when debug is true and debugLevel is at least 1.
        /// </summary>
        [Tooltip("Errors, Warnings and Messages will be logged when true")]
        public bool debug = true; // allow Debug logs
        [Tooltip("Sets what should be outputs for. When debugLevel is 1 only Infos will be shown, if its 2 Infos and Warnings, if it is 3 Infos, Warnings and Errors")]
        public int debugLevel = 3; // how many extra debugs should be done
        [Tooltip("When on you can see the path in the editor")]
        public bool drawGizmos = true; // when on, gizmos get drawn

        /// <summary>
        /// Read only by Pathfinder.OnDrawGizmos.
        /// </summary>
        public GizmoOptions gizmoOptions = new GizmoOptions(); // the options that define what gizmos should be drawn

    }
}
