using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    /// <summary>
    /// MaxValue stops at the knot-value ceiling. Radius keeps knots and targets within searchRadius
    /// of start. Both applies the two limits, and None applies neither.
    /// </summary>
    [System.Serializable]
    public enum limitationType {
            MaxValue,
            Radius,
            Both,
            None
    }
    [System.Serializable]
    public class Pathfinder : MonoBehaviour
    {
        [Tooltip("You can use it to detect the Pathfinder used")]
        public string identification = ""; // identifies the pathfinder, e.g. for debugging
        [Tooltip("The maximum value, a knot can have")]
        public int maxValue = 70; // the maximum knot value
        [Tooltip("The number of knots you want to process per frame")]
        public int knotsPerFrame = 30; // how many knot get processed each frame
        [Tooltip("The radius within the Pathfinder tries to find the target")]
        public float searchRadius = 5f; // radius that describes the distance maximum between the knot (the pathfinder) and an possible target
        [Tooltip("The distance between the waypoints")]
        public float knotDistance = 2f; // the distance between 2 knots
        [Tooltip("The exact distance the knots have from the ground")]
        public float distToGround = 0.5f; // the distance from the knot to the ground
        [Tooltip("Determines when the path found the target (should be bigger than knot distance)")]
        public float reachedTarget = 3f; // range that descirbes that the current waypoint has reached the target
        [Tooltip("The minimum distance between a knot and an obstacle")]
        public float minDistToWalls = 1f; // the range within no wall should be
        [Tooltip("When on the pathfinder only sets waypoints on the ground")]
        public bool onGroundOnly = true; // should the track only stay on the ground
        [Tooltip("When turned waypoints get created that are diagonal to each other")]
        public bool canDiagonal = false; // should the track find waypoint also diagonal
        [Tooltip("When turned one the path get's processed to have lesse edges and be straighter")]
        public bool smoothPath = false; // should the path be smoothened
        [Tooltip("The tag your obstacles have")]
        public string obstacleTag; // all gameobjects with the tag obstacle, won't be used in the pathfinding, wil be handled like walls
        [HideInInspector]
        public Vector3 target; // the position of the target
        [HideInInspector]
        public Vector3 start; // pathfinder position
        public limitationType limitationBy; // takes a value of enum type limitationtype
        /// <summary>
        /// Shared by all Pathfinders so the signature is logged only by the first one that starts.
        /// </summary>
        protected static int instances;
        public readonly string signature = "© Sample Author";
        public Options options = new Options();
        [HideInInspector]
        public bool isCalculating = false; // is the pathfinder calculating a way?
        [HideInInspector]
        public PathKnot knotThatFoundTarget; // if the target was found, the pathknot that found the target can be accessed here

        List<PathKnot> uncheckedKnots = new List<PathKnot>(); // list of all knots that have not been checked
        List<PathKnot> checkedKnots = new List<PathKnot>(); // list of all knots that have been checked
        /// <summary>
        /// Holds every queued knot position and is used to reject repeats.
        /// </summary>
        List<Vector3> createdKnotPos = new List<Vector3>();

    private IEnumerator pathfinderCoroutine; // coroutine that controls the methodfindPathEnumerator

        static Pathfinder()
        {
            instances = 0;
        }
        void Start()
        {
            if (instances == 0)
            {
                Debug.Log("Pathfinding: " + signature);
            }
            instances++;
            isCalculating = false;
        }

        // Update is used to run the coroutine
        void Update()
        {
            if (isCalculating && pathfinderCoroutine != null)
            {
                pathfinderCoroutine.MoveNext();
            }
        }

        //Getter for the calculated path
        public PathKnot[] getPath()
        {
            // Null until a target is found. Otherwise it holds the start to the final knot,
            // because that knot appends itself to before.
            if (knotThatFoundTarget == null) return null;    
            return knotThatFoundTarget.before.ToArray();
        }

        // This method is used to find a path. The pathfindigmethods calls the inserted method, when it finished.
        public void findPath(Vector3 start, Vector3 target, foundPath returnMethod)
        {
            // A request made while a search runs is dropped, and returnMethod is not called.
            if (isCalculating) return;
            pathfinderCoroutine = null;
            if (returnMethod == null)
            {
                if (options.debug)
                {
                    if (options.debugLevel >= 1)
                    {
                        Debug.LogError("the return method is null");
                    }
                }
                return;
            }
            // The radius is measured from the given start, not from transform.position.
            if (Vector3.Distance(start, target) > searchRadius && rangeLimited())
            {
                if (options.debug)
                {
                    if (options.debugLevel >= 1)
                    {
                        Debug.LogError("the target is not within the search radius");
                    }
                }
                // The result's Path wraps null, so getPathList returns null for this case.
                Pathinfo info = new Pathinfo();
                info.foundPath = false;
                info.path = new Path(null);
                info.comment = "the target is not within the search radius";
                returnMethod(info);
                return;
            }
            this.isCalculating = true;
            knotThatFoundTarget = null;
            pathfinderCoroutine = findPathEnumerator(start, target, returnMethod);
        }

        private IEnumerator findPathEnumerator(Vector3 start, Vector3 target, foundPath returnMethod)
        {
            // New lists for each search keep knots from an earlier run out of this one.
            uncheckedKnots = new List<PathKnot>();
            checkedKnots = new List<PathKnot>();
            createdKnotPos = new List<Vector3>();
            this.target = target;
            this.start = start;
            // calculating distance measurement (walking from pathfinder to target in steps)
            // Counts grid steps per axis. Start (0,0,0), target (5,0,3), knotDistance 2:
            // round(1.5)+round(2.5) = 2+2 = 4, since Math.Round rounds halves to even.
            int targetStepsZ = (int) System.Math.Round(System.Math.Abs(target.z - start.z) / knotDistance);
            int targetStepsX = (int) System.Math.Round(System.Math.Abs(target.x - start.x) / knotDistance);
            bool targetFound = false;
            // No steps taken and no history, so the start value equals the step estimate alone.
            PathKnot startKnot = new PathKnot(new List<PathKnot>(checkedKnots), start, 0, targetStepsX + targetStepsZ, false);
            // The start is its own shortcut anchor so the first smoothing step has one.
            startKnot.shortCut = startKnot;
            uncheckedKnots.Add(startKnot);
            bool moveon = true;
            Pathinfo info = new Pathinfo();
            int count = 0;
            while (moveon)
            {
                // Linear scan for the lowest value. On a tie the knot added first wins.
                PathKnot pathKnot = getKnotWithLowestValue();
                if (pathKnot == null)
                {
                    moveon = false;
                    info.comment = "next knot couldn't be spotted";
                    break;
                }
                // Stops when even the cheapest open knot reaches the ceiling, so no knot at or
                // above maxValue is expanded.
                if (pathKnot.value >= maxValue && knotValueLimited())
                {
                    moveon = false;
                    info.comment = "reached the maximal knot value";
                    break;
                }
                List<PathKnot> createdKnots = checkKnot(pathKnot);
                foreach (PathKnot pknot in createdKnots)
                {
                    addKnot(pknot);
                    if (smoothPath)
                    {
                        checkForShortcuts(pknot);
                    }
                    // Stops only when the knot that reached the target also passed canSetKnot.
                    if (pknot.foundTarget)
                    {
                        knotThatFoundTarget = pknot;
                        targetFound = true;
                        moveon = false;
                        break;
                    }
                }
                count++;
                // Yields after knotsPerFrame expansions. count starts at 1 after the first
                // expansion, so a setting of 0 or below never yields.
                if(count == knotsPerFrame)
                {
                    count = 0;
                    yield return 0;
                }
            }
            isCalculating = false;
            // True only when an accepted knot reached the target.
            info.foundPath = targetFound;
            List<PathKnot> list;
            if (knotThatFoundTarget == null)
            {
                list = new List<PathKnot>();
            } else
            {
                // This list already ends with the knot that found the target.
                list = knotThatFoundTarget.before;
            }
            info.path = new Path(list);
            returnMethod(info);
            StopCoroutine("findPathEnumerator");
            yield return 0;
        }
        // adds the PathKnot to the lists
        private void addKnot(PathKnot k)
        {
            this.uncheckedKnots.Add(k);
            this.createdKnotPos.Add(k.position);
        }

        // checks if the knot does exist and isn't in an obstacle
        private bool canSetKnot(Vector3 lookfrom, Vector3 position)
        {
            if (Vector3.Distance(start, position) > searchRadius && rangeLimited())
            {
                return false;
            }
            // Contains compares with Vector3.Equals, an exact component match.
            if(createdKnotPos.Contains(position))
            {
                return false;
            }
            Vector3 dir = (position - lookfrom).normalized;
            RaycastHit hit;
            // Only the first collider on the segment counts. A DynamicObstacle hit accepts the
            // knot at once and skips the wall-distance check.
            if (Physics.Raycast(lookfrom, dir, out hit, Vector3.Distance(lookfrom, position)))
            {
                if (hit.collider.gameObject.tag == obstacleTag)
                {
                    return false;
                }
                Obstacle comp = hit.collider.gameObject.GetComponent<Obstacle>();
                if (comp != null && comp.isObstacle(this))
                {
                    return false;
                }
                else
                {
                    DynamicObstacle dynamicObstacle = hit.collider.gameObject.GetComponent<DynamicObstacle>();
                    if (dynamicObstacle != null) return true;
                }
            }
            // Any tagged or blocking Obstacle collider within minDistToWalls of the new position
            // rejects it.
            foreach (Collider col in Physics.OverlapSphere(position, minDistToWalls))
            {
                if (col.gameObject.tag == obstacleTag)
                {
                    return false;
                }
                else
                {
                    Obstacle comp = col.gameObject.GetComponent<Obstacle>();
                    if (comp != null && comp.isObstacle(this))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // checks if there's a path shortcut possible
        private void checkForShortcuts(PathKnot knot)
        {
            // The anchor comes from the parent, which is the last entry of before.
            PathKnot anchor = knot.before[knot.before.Count - 1].shortCut;
            if (anchor == null)
            {
                knot.shortCut = knot;
                return;
            }
            Vector3 dir = (knot.position - anchor.position).normalized;
            float distance = Vector3.Distance(anchor.position, knot.position);
            // A fixed limit that does not scale with knotDistance. With knotDistance 2, a straight
            // step (distance = 2) keeps the anchor and a diagonal step (distance ≈ 2.83) resets it.
            if (distance > 2.5f) // when at only 2.5f over the reset is done, the pathknot is still on a straight line
            {
                knot.shortCut = knot;
                return;
            }
            RaycastHit hit;
            // Any collider on the line, tagged or not, cancels the shortcut.
            if (Physics.Raycast(anchor.position, dir, out hit, distance))
            {
                knot.shortCut = knot;
                return;
            }
            // The history is rebuilt so the path goes straight from anchor to this knot.
            knot.shortCut = anchor;
            knot.before = new List<PathKnot>(anchor.before);
            knot.before.Add(anchor);
        }
        public bool knotValueLimited()
        {
            return limitationBy == limitationType.Both || limitationBy == limitationType.MaxValue;
        }
        public bool rangeLimited()
        {
            return limitationBy == limitationType.Both || limitationBy == limitationType.Radius;
        }

        /// <summary>
        /// Starts at maxValue, so it returns maxValue when the open list is empty or every value is
        /// higher.
        /// </summary>
        private float GetLowestKnotValue()
        {
            float result = maxValue;
            foreach (PathKnot k in uncheckedKnots)
            {
                if (k.value < result) result = k.value;
            }
            return result;
        }
        
        /// <summary>
        /// Exact float match. The first match in insertion order is returned.
        /// </summary>
        private PathKnot getNextKnotWithValue( float value)
        {
            foreach (PathKnot k in uncheckedKnots)
            {
                if (k.value == value)
                {
                    return k;
                }
            }
            return null;
        }

        private PathKnot getKnotWithLowestValue()
        {
            PathKnot result = null;
            foreach (PathKnot k in uncheckedKnots)
            {
                if (result == null)
                {
                    result = k;
                }
                else
                {
                    if (k.value < result.value) result = k;
                }
            }
            return result;
        }

        // handles the knotcheck whether a knot is near the target
        private bool foundTarget(PathKnot k, Vector3 target)
        {
            // The knot must be strictly within reachedTarget and have a line of sight. Only tagged
            // or blocking Obstacle colliders break that line.
            if (Vector3.Distance(k.position, target) >= reachedTarget) return false;
            Vector3 direction = (target - k.position).normalized;
            RaycastHit hit;
            if (Physics.Raycast(k.position, direction, out hit, Vector3.Distance(k.position, target)))
            {
                if (hit.collider.gameObject.tag == obstacleTag)
                {
                    return false;
                }
                Obstacle obst = hit.collider.gameObject.GetComponent<Obstacle>();
                if (obst != null && obst.isObstacle(this))
                {
                    return false;
                }
            }
            return true;
        }

        // checks the pathknot
        private List<PathKnot> checkKnot(PathKnot knot)
        {
            Vector3 pos;
            PathKnot n = null;
            List<PathKnot> ret = new List<PathKnot>();
            // Each neighbour gets its own copy of this list inside processKnot, so later edits
            // stay separate.
            List<PathKnot> before = new List<PathKnot>(knot.before);
            before.Add(knot);
            pos = knot.position;
            pos.z += knotDistance;
            processKnot(pos, knot, ref n, ref ret, before);
            pos = knot.position;
            pos.z -= knotDistance;
            processKnot(pos, knot, ref n, ref ret, before);
            pos = knot.position;
            pos.x += knotDistance;
            processKnot(pos, knot, ref n, ref ret, before);
            pos = knot.position;
            pos.x -= knotDistance;
            processKnot(pos, knot, ref n, ref ret, before);
            if (canDiagonal)
            {
                pos = knot.position;
                pos.x -= knotDistance;
                pos.z -= knotDistance;
                processDiagonalKnot(pos, knot, ref n, ref ret, before);
                pos = knot.position;
                pos.x += knotDistance;
                pos.z -= knotDistance;
                processDiagonalKnot(pos, knot, ref n, ref ret, before);
                pos = knot.position;
                pos.x -= knotDistance;
                pos.z += knotDistance;
                processDiagonalKnot(pos, knot, ref n, ref ret, before);
                pos = knot.position;
                pos.x += knotDistance;
                pos.z += knotDistance;
                processDiagonalKnot(pos, knot, ref n, ref ret, before);
            }

            // The expanded knot leaves the open list but keeps its entry in createdKnotPos.
            knot.isChecked = true;
            uncheckedKnots.Remove(knot);
            checkedKnots.Add(knot);
            return ret;
        }

        // processes the knot in a direction that the knot can have
        private void processKnot(Vector3 pos, PathKnot knot, ref PathKnot n, ref List<PathKnot> ret, List<PathKnot> before)
        {
            float elevation = calcElevation(pos);
            // NaN means no collider lies above or below. With onGroundOnly off the grid height is
            // kept; otherwise the neighbour is dropped.
            pos.y = (float.IsNaN(elevation) && !onGroundOnly) ? pos.y : elevation;
            // n is overwritten by each neighbour, so the caller only sees the last one.
            n = new PathKnot(new List<PathKnot>(before), pos, gridSteps(pos, start), gridSteps(pos, target), false);
            if (!(float.IsNaN(pos.y)))
            {
                // The target test runs before canSetKnot; the search loop takes only a queued knot
                // that found the target as knotThatFoundTarget.
                if (foundTarget(n, target))
                {
                    // The knot joins its own history so the path list ends at the last waypoint.
                    n.before.Add(n);
                    n.foundTarget = true;
                }
                if (canSetKnot(knot.position, pos))
                {
                    ret.Add(n);
                }
            }
        }

        // processes the diagonal knot in a direction that the knot can have
        private void processDiagonalKnot(Vector3 pos, PathKnot knot, ref PathKnot n, ref List<PathKnot> ret, List<PathKnot> before)
        {
            float elevation = calcElevation(pos);
            pos.y = (float.IsNaN(elevation) && !onGroundOnly) ? pos.y : elevation;
            // Same as processKnot, but the diagonal flag adds extraForDiagonal to the value.
            n = new PathKnot(new List<PathKnot>(before), pos, gridSteps(pos, start), gridSteps(pos, target), true);
            if (!(float.IsNaN(pos.y)))
            {
                if (foundTarget(n, target))
                {
                    n.before.Add(n);
                    n.foundTarget = true;
                }
                if (canSetKnot(knot.position, pos))
                {
                    ret.Add(n);
                }
            }
        }

        // counts the grid steps per axis from this neighbour's own position to the given end
        private int gridSteps(Vector3 pos, Vector3 end)
        {
            return (int)System.Math.Round(System.Math.Abs(pos.z - end.z) / knotDistance)
                + (int)System.Math.Round(System.Math.Abs(pos.x - end.x) / knotDistance);
        }

        // calculates the elevation of the knot
        private float calcElevation(Vector3 pos)
        {
            RaycastHit hit;
            // Casts down first, then up as a fallback, and puts the knot distToGround above
            // whichever surface was hit.
            if (Physics.Raycast(pos, Vector3.down, out hit, Mathf.Infinity))
            {
                return hit.point.y + distToGround;
            }
            if (Physics.Raycast(pos, Vector3.up, out hit, Mathf.Infinity))
            {
                return hit.point.y + distToGround;
            }
            return float.NaN;
        }

        private void OnDrawGizmos()
        {
            if (options.drawGizmos)
            {
                if (knotThatFoundTarget != null && options.gizmoOptions.drawPath && knotThatFoundTarget.before != null)
                {
                    Color c = Color.white;
                    for (int i = 0; i < knotThatFoundTarget.before.Count - 1; i++)
                    {
                        Gizmos.color = c;
                        Gizmos.DrawLine(knotThatFoundTarget.before[i].position, knotThatFoundTarget.before[i + 1].position);
                        // Alternating colours make each segment boundary visible.
                        c = (c == Color.white) ? Color.black : Color.white;
                    }
                }
                if (options.gizmoOptions.drawHitbox)
                {
                    Gizmos.color = Color.green;
                    // Centred on transform.position, which may differ from the start of the last
                    // search.
                    Gizmos.DrawWireSphere(transform.position, minDistToWalls);
                }
                if (rangeLimited() && options.gizmoOptions.drawSearchRadius)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawWireSphere(transform.position, searchRadius);
                }
            }
        }

        /// <summary>
        /// Called once for each findPath that passes the busy and null checks. Out-of-range
        /// requests call it right away.
        /// </summary>
        public delegate void foundPath(Pathinfo info);
    }
}
