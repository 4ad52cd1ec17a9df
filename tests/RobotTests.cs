/*
 * Checks the robot agent against a scene that Scene.Build creates for each test, with console
 * output captured so end-of-episode messages can be compared exactly. The tests drive the agent by
 * calling its ML-Agents callbacks directly, and they drive the wall, camera and collision scripts
 * through SendMessage. The expected values follow from the reset pose: the robot at (0, 1.2, 0)
 * and the wall at x 5.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using Xunit;

public class RobotTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly built scene
    /// that Build has already reset.
    /// </summary>
    readonly GameObject[] scene = Scene.Build();
    readonly StringWriter output = new();

    /// <summary>
    /// Redirecting the console lets the tests read the lines the scripts print, such as "end wall".
    /// </summary>
    public RobotTests() => Console.SetOut(output);

    RobotAgent Robot => scene[0].GetComponent<RobotAgent>();
    GameObject Find(string name) => scene.First(o => o.name == name);
    void Act(params float[] actions) => Robot.OnActionReceived(new ActionBuffers(actions));

    [Fact]
    public void EpisodeBeginResetsTheScene()
    {
        var rBody = scene[0].GetComponent<Rigidbody>();
        rBody.velocity = rBody.angularVelocity = new Vector3(1, 1, 1);
        // The state is dirtied first so that the assertions below can only pass if OnEpisodeBegin
        // resets it.
        Robot.ground = true;

        Robot.OnEpisodeBegin();

        Assert.Equal(new Vector3(0, 180, 0), Robot.transform.localEulerAngles);
        Assert.Equal(new[] { 0f, 180, 0, 0, 0, 0, 180, 0 }, Robot.elem.Select(e => e.localEulerAngles.y));
        Assert.Equal(Vector3.zero, rBody.velocity + rBody.angularVelocity);
        Assert.False(Robot.ground);
    }

    [Fact]
    public void ObservesJointAnglesThenBodyZAndX()
    {
        Robot.elem[3].Rotate(new Vector3(0, 0, 20));
        Robot.transform.localRotation = Quaternion.Euler(10, 180, 30);
        var sensor = new VectorSensor();
        Robot.CollectObservations(sensor);
        // The expected order is the eight joint z angles, then the body's z (30) and x (10); joint
        // 3, turned by 20, gives the fourth value.
        Assert.Equal(new[] { 0f, 0, 0, 20, 0, 0, 0, 0, 30, 10 }, sensor.Observations);
    }

    [Fact]
    public void ActionsPastOneOverCoefTurnTheirJointOneDegree()
    {
        Act(0.3f, -0.3f, 0.2f, -0.2f, 0.5f, -0.5f, 0.5f, -1);
        // Angles wrap into 0–360, so 359 means a turn of -1°. The values 0.2 and -0.2 leave their
        // joints still, while 0.3 and above moves them. The two 0.5 actions at indexes 4 and 6
        // turn opposite ways, so the direction depends on the joint.
        Assert.Equal(new[] { 359f, 1, 0, 0, 1, 359, 359, 1 }, Robot.elem.Select(e => e.localEulerAngles.z));
    }

    [Theory]
    [InlineData(4, 0.1f)]
    [InlineData(5, 1)]
    [InlineData(6, 0.1f)]
    public void RewardIsOneOnlyBetweenFourAndSixFromTheWall(float wallX, float reward)
    {
        // With the robot at x 0, a wall at 5 gives reward 1, while a wall at 4 or at 6 gives 0.1.
        Robot.Wall.position = new Vector3(wallX, 0, 0);
        Act(new float[8]);
        Assert.Equal(reward, Robot.Reward);
    }

    [Theory]
    [InlineData("angle", 91, 0, 1.2f)]
    [InlineData("angle", -91, 0, 1.2f)]
    [InlineData("wall", 0, 5.1f, 1.2f)]
    [InlineData("fall", 0, 0, -1.1f)]
    public void EachEndReasonBeginsANewEpisode(string reason, float jointAngle, float x, float y)
    {
        // Each case sets off one end: joint 4 beyond ±90°, the robot at x 5.1 with the wall at 5,
        // or y at -1.1. The output must then hold exactly that one line, and the reset pose must
        // be restored.
        Robot.elem[4].Rotate(new Vector3(0, 0, jointAngle));
        Robot.transform.position = new Vector3(x, y, 0);

        Act(new float[8]);

        Assert.Equal("end " + reason + Environment.NewLine, output.ToString());
        Assert.Equal(new Vector3(0, 1.2f, 0), Robot.transform.position);
        Assert.Equal(0, Robot.elem[4].localEulerAngles.z);
    }

    [Fact]
    public void HeuristicWritesEightZeros()
    {
        var actions = new ActionBuffers(Enumerable.Repeat(1f, 8).ToArray());
        Robot.Heuristic(in actions);
        Assert.Equal(new float[8], actions.ContinuousActions);
    }

    [Fact]
    public void OnlyThePlaneEndsTheEpisodeByTouch()
    {
        // The wall has no collider from Build, so one is added; touching it must not set ground,
        // but touching the plane ends the episode on the next action.
        scene[0].SendMessage("OnTriggerEnter", Find("Wall").AddComponent<Collider>());
        Assert.False(Robot.ground);
        scene[0].SendMessage("OnTriggerEnter", Find("Plane").GetComponent<Collider>());
        Act(new float[8]);
        Assert.Equal("end ground" + Environment.NewLine, output.ToString());
    }

    [Fact]
    public void WallAdvancesHalfAUnitPerSecond()
    {
        Time.deltaTime = 0.02f;
        Find("Wall").SendMessage("Update");
        // The wall moves 0.5 × 0.02 = 0.01 units per frame, from 5 to 4.99.
        Assert.Equal(4.99f, Robot.Wall.position.x);
    }

    [Fact]
    public void CameraFollowsTheAgentAlongX()
    {
        Robot.transform.position = new Vector3(3, 1, 1);
        Find("Camera").SendMessage("Update");
        // Only x is copied from the agent; y and z stay at 0.
        Assert.Equal(new Vector3(3, 0, 0), Find("Camera").transform.position);
    }

    [Fact]
    public void ExampleRunsEpisodesUntilTheWallCatchesTheRobot()
    {
        // Over 510 frames the wall moves 5.1 units, from x 5 to about -0.1, which is the same
        // offset as the wall-end case in the test above.
        Scene.Main(new[] { "510" });
        var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // Consecutive repeated lines are collapsed, so the run must show reward 1, then 0.1, then
        // "end wall", then 1 again after the reset.
        Assert.Equal(new[] { "1", "0.1", "end wall", "1" }, lines.Where((line, i) => i == 0 || line != lines[i - 1]));
    }
}
