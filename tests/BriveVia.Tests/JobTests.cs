/*
 * Runs each pathfinding job end to end: the Scene base clears the engine and builds boxes and a
 * Pathfinder, and Run feeds frames until the callback fires. The returned knots are then checked
 * with ray casts and overlap tests, compared with getPath, or matched against captured console
 * output. Nested subclasses choose per pathfinder what blocks, count a dynamic obstacle's calls
 * and reset the signature counter.
 */
using System.Collections.Generic;
using BriveVia.AI.Pathfinding;
using UnityEngine;
using Xunit;

namespace BriveVia.Tests
{
    /// <summary>
    /// One test for each job in shared/JOBS.md, through Pathfinder as Engine.Frame drives it.
    /// </summary>
    public class JobTests : Scene
    {
        [Fact]
        public void FindsAPathThatGetPathAlsoReturns()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            Vector3 target = V(0f, 0.5f, 8f);
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), target);

            Assert.True(info.foundPath);
            List<Vector3> points = Positions(info);
            // The first knot is the start itself, compared exactly; the last need only lie within
            // reachedTarget of the target.
            Assert.Equal(V(0f, 0.5f, 0f), points[0]);
            Assert.True(Vector3.Distance(points[points.Count - 1], target) < pathfinder.reachedTarget);
            // getPath must give the same knots, in order, as the list handed to the callback.
            Assert.Equal(info.path.getPathList().ToArray(), pathfinder.getPath());
        }

        [Fact]
        public void GoesAroundATaggedWallAndKeepsItsDistance()
        {
            Ground();
            // Box's default tag "Wall" is the obstacleTag NewPathfinder sets, so this wall blocks
            // by tag; it spans x -3 to 3 at z 4.75 to 5.25, across the straight line.
            GameObject wall = Box(V(0f, 1f, 5f), V(6f, 2f, 0.5f));
            Pathfinder pathfinder = NewPathfinder();
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 10f));

            Assert.True(info.foundPath);
            Assert.False(CrossesABox(info));
            foreach (Vector3 point in Positions(info))
            {
                // OverlapSphere measures to the box's nearest point and includes the boundary, so
                // each knot must stay more than minDistToWalls from the wall.
                Assert.DoesNotContain(wall.GetComponent<BoxCollider>(), Physics.OverlapSphere(point, pathfinder.minDistToWalls));
            }
        }

        [Fact]
        public void AnObstacleSubclassBlocksOnlyThePathfindersItChooses()
        {
            Ground();
            Box(V(0f, 1f, 5f), V(6f, 2f, 0.5f), "Untagged").AddComponent<BlocksOnly>().identification = "blocked";
            Pathfinder blocked = NewPathfinder();
            blocked.identification = "blocked";
            Pathfinder free = NewPathfinder();

            Assert.False(CrossesABox(Run(blocked, V(0f, 0.5f, 0f), V(0f, 0.5f, 10f))));
            // The same untagged box does not stop free, whose identification is not "blocked", so
            // its path runs straight through.
            Assert.True(CrossesABox(Run(free, V(0f, 0.5f, 0f), V(0f, 0.5f, 10f))));
        }

        class BlocksOnly : Obstacle
        {
            public string identification;

            public override bool isObstacle(Pathfinder pathfinder)
            {
                return pathfinder.identification == identification;
            }
        }

        [Fact]
        public void ATargetBeyondTheSearchRadiusIsAnsweredAtOnce()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.limitationBy = limitationType.Radius;
            Pathinfo info = null;
            // No frames run: info is read right after findPath, so the rejection must reach the
            // callback during the call.
            pathfinder.findPath(V(0f, 0.5f, 0f), V(0f, 0.5f, 8f), result => info = result);

            Assert.False(info.foundPath);
            Assert.Equal("the target is not within the search radius", info.comment);
            // No path list at all here, whereas the knot value ceiling leaves an empty one.
            Assert.Null(info.path.getPathList());
            Assert.False(pathfinder.isCalculating);
        }

        [Fact]
        public void DiagonalStepsAreTakenOnlyWhenAllowed()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.reachedTarget = 1f;
            // With reachedTarget 1 the path must come within 1 of (6, 0.5, 6), so it has to cover
            // both x and z; the pathfinder is reused once its first answer is in.
            Assert.False(HasDiagonalStep(Run(pathfinder, V(0f, 0.5f, 0f), V(6f, 0.5f, 6f))));

            pathfinder.canDiagonal = true;
            Assert.True(HasDiagonalStep(Run(pathfinder, V(0f, 0.5f, 0f), V(6f, 0.5f, 6f))));
        }

        static bool HasDiagonalStep(Pathinfo info)
        {
            List<Vector3> points = Positions(info);
            // A step is diagonal when x and z both change: (0, 0.5, 0) to (2, 0.5, 2) counts, (0,
            // 0.5, 0) to (0, 0.5, 2) does not.
            for (int i = 0; i + 1 < points.Count; i++)
            {
                if (points[i].x != points[i + 1].x && points[i].z != points[i + 1].z) return true;
            }
            return false;
        }

        [Fact]
        public void ASmoothedPathIsShorterAndCrossesNoWall()
        {
            Ground();
            // A thin wall from x -4.5 to 0.5 at z 1.4 to 1.6 reaches just past the straight line x
            // = 0, so both runs must go around its end.
            Box(V(-2f, 1f, 1.5f), V(5f, 2f, 0.2f));
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.knotDistance = 1f;
            pathfinder.minDistToWalls = 0.3f;
            pathfinder.reachedTarget = 1.5f;
            int plain = Positions(Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 4f))).Count;

            pathfinder.smoothPath = true;
            Pathinfo smoothed = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 4f));

            Assert.True(smoothed.foundPath);
            Assert.True(Positions(smoothed).Count < plain);
            Assert.False(CrossesABox(smoothed));
        }

        [Fact]
        public void KnotsStandDistToGroundAboveTheSurfaceBelow()
        {
            Ground();
            Box(V(0f, 0.5f, 0f), V(4f, 1f, 5f), "Untagged");
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.reachedTarget = 1f;
            Pathinfo info = Run(pathfinder, V(0f, 1.5f, 0f), V(0f, 0.5f, 8f));

            // The box's top is y = 1 for z up to 2.5 and the ground's top is y = 0 beyond, so
            // knots at z 0 and 2 sit at 1.5 and those from z 4 on at 0.5.
            Assert.Equal(new[] { V(0f, 1.5f, 0f), V(0f, 1.5f, 2f), V(0f, 0.5f, 4f), V(0f, 0.5f, 6f), V(0f, 0.5f, 8f) }, Positions(info));
        }

        [Fact]
        public void AMovedDynamicObstacleBlocksTheSegmentItIsFirstOn()
        {
            // No ground here; the untagged box spans z 2.75 to 3.25, across the segment from z 0
            // to z 6.
            GameObject box = Box(V(0f, 0.5f, 3f), V(2f, 1f, 0.5f), "Untagged");
            Counting dynamic = box.AddComponent<Counting>();
            Engine.Frame();
            Path path = new Path(new List<PathKnot>());
            PathKnot from = new PathKnot(new List<PathKnot>(), V(0f, 0.5f, 0f), 0, 0, false);
            PathKnot to = new PathKnot(new List<PathKnot>(), V(0f, 0.5f, 6f), 0, 0, false);
            // The box already lies on the segment, yet it does not block before it has moved.
            Assert.False(path.blockedByDynamicObstacle(from, to));

            box.transform.position = V(0f, 0.5f, 4f);
            Engine.Frame();
            Engine.Frame();
            Assert.True(path.blockedByDynamicObstacle(from, to));
            // One ObstacleStart over three frames, and one ObstacleUpdate per frame: 1 + 2 = 3.
            Assert.Equal(1, dynamic.starts);
            Assert.Equal(3, dynamic.updates);

            // A plain box at z = 2 is now met first along the segment, and the moved dynamic one
            // behind it no longer counts.
            Box(V(0f, 0.5f, 2f), V(2f, 1f, 0.5f), "Untagged");
            Assert.False(path.blockedByDynamicObstacle(from, to));
        }

        class Counting : DynamicObstacle
        {
            public int starts;
            public int updates;

            public override void ObstacleStart()
            {
                starts++;
            }

            public override void ObstacleUpdate()
            {
                updates++;
            }
        }

        [Fact]
        public void GizmosDrawThePathTheHitboxAndTheSearchRadius()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.limitationBy = limitationType.Radius;
            pathfinder.searchRadius = 9f;
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 8f));
            string drawn = Output(Engine.DrawGizmos);

            List<Vector3> points = Positions(info);
            // StringWriter ends lines with Environment.NewLine, so on Windows a "\r" stays on each
            // piece; the Trim calls below remove it.
            string[] lines = drawn.Trim().Split('\n');
            Assert.Equal(points.Count + 1, lines.Length);
            for (int i = 0; i + 1 < points.Count; i++)
            {
                // Segment colours alternate from white: segment 0 white, 1 black, 2 white.
                Assert.Equal("Gizmos line from " + points[i] + " to " + points[i + 1] + " in " + (i % 2 == 0 ? "white" : "black"), lines[i].Trim());
            }
            Assert.Equal("Gizmos wire sphere at (0, 0, 0) radius 1 in green", lines[points.Count - 1].Trim());
            Assert.Equal("Gizmos wire sphere at (0, 0, 0) radius 9 in blue", lines[points.Count].Trim());

            // Switching off the hitbox drops the green sphere; switching off drawGizmos silences
            // every line.
            pathfinder.options.gizmoOptions.drawHitbox = false;
            Assert.DoesNotContain("green", Output(Engine.DrawGizmos));
            pathfinder.options.drawGizmos = false;
            Assert.Equal("", Output(Engine.DrawGizmos));
        }

        [Fact]
        public void LogsTheSignatureOnceAndErrorsOnlyWhenDebugIsOn()
        {
            // The static counter survives Engine.Clear, so it is zeroed before checking that two
            // new pathfinders log the signature just once.
            SignatureReset.Reset();
            string started = Output(() =>
            {
                new GameObject("A").AddComponent<Pathfinder>();
                new GameObject("B").AddComponent<Pathfinder>();
                Engine.Frame();
                Engine.Frame();
            });
            Assert.Equal("Pathfinding: © Sample Author", started.Trim());

            Pathfinder pathfinder = NewPathfinder();
            pathfinder.limitationBy = limitationType.Radius;
            string errors = Output(() =>
            {
                // A null callback is refused with an error and leaves the pathfinder idle.
                pathfinder.findPath(V(0f, 0f, 0f), V(0f, 0f, 1f), null);
                Assert.False(pathfinder.isCalculating);
                pathfinder.findPath(V(0f, 0f, 0f), V(0f, 0f, 9f), info => { });
            });
            // Output captures both streams, so the errors appear in call order whichever stream
            // they use.
            Assert.Equal(new[] { "the return method is null", "the target is not within the search radius" }, errors.Trim().Split('\n'));

            pathfinder.options.debugLevel = 0;
            Assert.Equal("", Output(() => pathfinder.findPath(V(0f, 0f, 0f), V(0f, 0f, 9f), info => { })));
            pathfinder.options.debugLevel = 1;
            // debug false silences errors even with debugLevel back at 1.
            pathfinder.options.debug = false;
            Assert.Equal("", Output(() => pathfinder.findPath(V(0f, 0f, 0f), V(0f, 0f, 9f), info => { })));
        }

        class SignatureReset : Pathfinder
        {
            public static void Reset()
            {
                instances = 0;
            }
        }
    }
}
