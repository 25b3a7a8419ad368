using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    /// <summary>
    /// Passed to the foundPath callback. foundPath is false both for an abort and for an
    /// out-of-range target.
    /// </summary>
    public class Pathinfo
    {
        public Path path; // the path
        public bool foundPath; // is the path found or aborted
        public string comment; // this comment describes the result for the use in debugging
    }
}
