/*
 * Marks a collider as blocking; subclasses can override isObstacle to decide this per pathfinder.
 */
using UnityEngine;
namespace BriveVia.AI.Pathfinding
{
    public class Obstacle : MonoBehaviour
    {
        public virtual bool isObstacle(Pathfinder pathfinder)
        {
            return true;
        }
    }
}
