/*
 * Checks the search rules behind the jobs through the same Scene helpers: pacing by knotsPerFrame,
 * dropping a findPath that arrives mid-search, the knot value ceiling, the onGroundOnly rule, and
 * where a found path may end. Each test runs frames until the callback fires or a frame cap is
 * hit.
 */
using System.Collections.Generic;
using BriveVia.AI.Pathfinding;
using UnityEngine;
using Xunit;

namespace BriveVia.Tests
{
    /// <summary>
    /// The rules the jobs rest on: how a search is paced, dropped and ended, and which knot ends it.
    /// </summary>
    public class SearchRuleTests : Scene
    {
        [Fact]
        public void EachFrameRunsKnotsPerFrameExpansions()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.knotsPerFrame = 1;
            Pathinfo info = null;
            pathfinder.findPath(V(0f, 0.5f, 0f), V(0f, 0.5f, 8f), result => info = result);
            int frames = 0;
            // Counts frames itself rather than using Run, so the exact frame of the answer can be
            // checked.
            while (info == null && frames < 100)
            {
                Engine.Frame();
                frames++;
            }

            // Six expansions, one a frame; the sixth yields too, so the answer comes in frame seven.
            Assert.True(info.foundPath);
            Assert.Equal(7, frames);
        }

        [Fact]
        public void AFindPathWhileASearchRunsIsDropped()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.knotsPerFrame = 1;
            List<Pathinfo> answers = new List<Pathinfo>();
            pathfinder.findPath(V(0f, 0.5f, 0f), V(0f, 0.5f, 8f), answers.Add);
            Engine.Frame();
            // The first search is still running after one frame at one expansion each.
            pathfinder.findPath(V(0f, 0.5f, 0f), V(8f, 0.5f, 0f), answers.Add);
            for (int frame = 0; frame < 100; frame++)
            {
                Engine.Frame();
            }

            Assert.Single(answers);
            // One answer and the first target kept: the second request was never queued, though
            // 100 frames follow.
            Assert.Equal(V(0f, 0.5f, 8f), pathfinder.target);
        }

        [Fact]
        public void TheKnotValueCeilingEndsASearch()
        {
            Ground();
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.limitationBy = limitationType.MaxValue;
            pathfinder.maxValue = 10;
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 18f));

            Assert.False(info.foundPath);
            Assert.Equal("reached the maximal knot value", info.comment);
            // The ceiling leaves an empty list, unlike the radius rejection's null, and getPath
            // then gives null.
            Assert.Empty(info.path.getPathList());
            Assert.Null(pathfinder.getPath());
        }

        [Fact]
        public void OnGroundOnlyDropsKnotsWithNoSurfaceUntilTheOpenListIsEmpty()
        {
            // No ground in this scene, so every knot lacks a surface below it and the open list
            // runs dry.
            Pathfinder pathfinder = NewPathfinder();
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 8f));
            Assert.False(info.foundPath);
            Assert.Equal("next knot couldn't be spotted", info.comment);

            pathfinder.onGroundOnly = false;
            info = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 8f));
            Assert.True(info.foundPath);
            // With onGroundOnly off, knots keep the start's height of 0.5.
            Assert.All(Positions(info), point => Assert.Equal(0.5f, point.y));
        }

        [Fact]
        public void TheFoundPathEndsAtTheAcceptedKnotNotAtOneBehindAWall()
        {
            Ground();
            // A thin wall at x -1.1 to -0.9 beside the start; with reachedTarget 4 a point two to
            // the left, (-2, 0.5, 0), is about 3.6 from the target but behind the wall.
            Box(V(-1f, 1f, 0f), V(0.2f, 2f, 1f));
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.reachedTarget = 4f;
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), V(0f, 0.5f, 3f));

            Assert.True(info.foundPath);
            Assert.False(CrossesABox(info));
            // The path ends at (0, 0.5, 2), 1 from the target, with nothing past it.
            Assert.Equal(new[] { V(0f, 0.5f, 0f), V(0f, 0.5f, 2f) }, Positions(info));
        }

        [Fact]
        public void AKnotNearTheTargetFindsItOnlyInSight()
        {
            Ground();
            // A wall at z 2.9 to 3.1, just short of the target at z = 4, so knots near the target
            // may lie on the wrong side.
            Box(V(0f, 1f, 3f), V(2f, 2f, 0.2f));
            Pathfinder pathfinder = NewPathfinder();
            pathfinder.minDistToWalls = 0.5f;
            Vector3 target = V(0f, 0.5f, 4f);
            Pathinfo info = Run(pathfinder, V(0f, 0.5f, 0f), target);

            Assert.True(info.foundPath);
            Vector3 last = Positions(info)[Positions(info).Count - 1];
            RaycastHit hit;
            // The last knot must see the target: no box on the straight line between them.
            Assert.False(Physics.Raycast(last, (target - last).normalized, out hit, Vector3.Distance(last, target)));
        }
    }
}
