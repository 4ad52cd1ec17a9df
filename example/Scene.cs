// Plays Unity's part: builds the scene and runs its frames, with no trainer connected.
using System.Collections.Generic;
using UnityEngine;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

/// <summary>
/// Every object goes into the list in creation order, so the robot is always scene[0], which Main
/// and the tests rely on.
/// </summary>
public static class Scene
{
    public static GameObject[] Build()
    {
        var scene = new List<GameObject>();
        GameObject Add(string name) {
            scene.Add(new GameObject(name));
            return scene[^1];
        }

        var agent = Add("Robot");
        var robot = agent.AddComponent<RobotAgent>();
        agent.AddComponent<Rigidbody>();
        agent.AddComponent<collision_ground>().Agent = agent;
        robot.elem = new Transform[8];
        for (int i = 0; i < 8; i++) {
            robot.elem[i] = Add("Joint " + i).transform;
        }
        var wall = Add("Wall");
        wall.AddComponent<MoveWall>();
        robot.Wall = wall.transform;
        Add("Camera").AddComponent<camera_folow>().Agent = agent;
        Add("Plane").AddComponent<Collider>();

        // Start runs only after every reference above is set, so each script's Start can use the
        // agent, wall and joints it was given.
        foreach (var gameObject in scene) {
            gameObject.SendMessage("Start");
        }
        // Resetting once here means the first frame starts from the episode's initial pose.
        robot.OnEpisodeBegin();
        return scene.ToArray();
    }

    public static void Main(string[] args)
    {
        var scene = Build();
        var robot = scene[0].GetComponent<RobotAgent>();
        // The single argument is the frame count; if it is missing or not a number, this throws.
        var frames = int.Parse(args[0]);
        // Each frame stands for a fixed 0.02 s, so 510 frames span 10.2 s.
        Time.deltaTime = 0.02f;
        for (int frame = 0; frame < frames; frame++) {
            foreach (var gameObject in scene) {
                gameObject.SendMessage("Update");
            }
            // Observations go to a sensor that is thrown away, and the heuristic's output is fed
            // straight back as the action, so no trainer is needed.
            robot.CollectObservations(new VectorSensor());
            var actions = new ActionBuffers(new float[8]);
            robot.Heuristic(in actions);
            robot.OnActionReceived(actions);
        }
    }
}
