/*
 * Tracks whether the attached object has moved or rotated since Start, and tests whether it is the
 * first thing hit on the straight line between two path knots. Subclasses extend it through
 * ObstacleStart and ObstacleUpdate, which run after the base bookkeeping.
 */
using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    public class DynamicObstacle : MonoBehaviour
    {
        Vector3 oldPosition;
        Quaternion oldRotation;
        bool changed;
        // Use this for initialization
        void Start()
        {
            oldPosition = transform.position;
            oldRotation = transform.rotation;
            ObstacleStart();
        }

        // Update is called once per frame
        void Update()
        {
            // Once any frame sees a change, the flag stays true, because nothing here sets it back
            // to false.
            changed = changed || oldPosition != transform.position || oldRotation != transform.rotation;
            oldPosition = transform.position;
            oldRotation = transform.rotation;
            ObstacleUpdate();
        }

        public virtual void ObstacleStart()
        {
            
        }

        public virtual void ObstacleUpdate()
        {
            
        }

        public bool moved()
        {
            return changed;
        }

        public bool blocks(PathKnot knot1, PathKnot knot2)
        {
            Vector3 dir = (knot2.position - knot1.position).normalized;
            RaycastHit hit;
            if (Physics.Raycast(knot1.position, dir, out hit, Vector3.Distance(knot1.position, knot2.position)))
            {
                // Only the first hit counts, so another collider in front of this object makes the
                // result false.
                if (hit.collider.gameObject == gameObject)
                {
                    return true;
                }
            }
            return false;
        }


    }
}
