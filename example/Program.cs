/*
 * Runs one search from (0, 0.5, 0) across a 40 by 40 ground box with a tagged wall in the way,
 * prints the answer and its knots, then prints what the gizmos draw.
 */
using System;
using System.Globalization;
using BriveVia.AI.Pathfinding;
using UnityEngine;

// Plays the host's part: builds a scene of boxes, runs frames until the Pathfinder answers, then
// repaints the gizmos. Optional arguments: the target's x and z.
class Program
{
    static void Main(string[] args)
    {
        // InvariantCulture makes "2.5" parse the same on any machine; text that is not a number
        // throws before the scene is built.
        float targetX = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 0f;
        float targetZ = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;

        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);

        GameObject wall = new GameObject("Wall");
        // The wall counts as an obstacle only because this tag matches the obstacleTag set below;
        // the ground stays Untagged.
        wall.tag = "Obstacle";
        wall.transform.position = new Vector3(0f, 1f, 5f);
        wall.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 0.5f);

        GameObject agent = new GameObject("Agent");
        Pathfinder pathfinder = agent.AddComponent<Pathfinder>();
        pathfinder.obstacleTag = "Obstacle";
        // This frame runs the Pathfinder's Start before findPath is called.
        Engine.Frame();

        bool answered = false;
        pathfinder.findPath(new Vector3(0f, 0.5f, 0f), new Vector3(targetX, 0.5f, targetZ), delegate (Pathinfo info)
        {
            answered = true;
            Console.WriteLine("foundPath: " + info.foundPath);
            Console.WriteLine("comment: " + info.comment);
            if (info.path.getPathList() == null) return;
            foreach (PathKnot knot in info.path.getPathList())
            {
                Console.WriteLine("knot " + knot.position);
            }
        });
        // Gives up after 1000 frames, so a search that never answers cannot hang the program.
        for (int frame = 0; !answered && frame < 1000; frame++)
        {
            Engine.Frame();
        }
        Engine.DrawGizmos();
    }
}
