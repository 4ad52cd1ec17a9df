/*
 * Drives an eight-part jointed robot as an ML-Agents agent. Each step it rotates every part about
 * its local z axis according to the policy's actions, then scores the step. The episode ends when
 * a joint bends too far, the body passes the wall, it falls below y -1, or a ground contact is
 * reported through grounded(). Episode start resets the body, joints, wall and velocities.
 */
using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

public class RobotAgent : Agent
{

    public Transform Wall;
    public Transform[] elem;
    public bool ground;
    public int coef = 5;
    private Rigidbody rBody;


    void Start () {
        rBody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Sets the flag that the next OnActionReceived turns into an episode end; OnEpisodeBegin
    /// clears it.
    /// </summary>
    public void grounded() {
        ground = true;
    }

    /// <summary>
    /// Parts 0, 1, 6 and 7 turn by -angle and the rest by +angle, so move(0, 1) turns part 0 by -1
    /// degree while move(3, 1) turns part 3 by +1.
    /// </summary>
    void move(int index, float angle) {
        switch(index) {
            case 7:
            case 0:
                elem[index].Rotate(new Vector3(0, 0, -angle));
                break;
            case 1:
            case 6:
                elem[index].Rotate(new Vector3(0, 0, -angle));
                break;
            default:
                elem[index].Rotate(new Vector3(0, 0, angle));
                break;
        }
    }

    public override void OnEpisodeBegin()
    {
        transform.localPosition = new Vector3(0, 1.2f, 0);
        Wall.localPosition = new Vector3(5f, 0, 0f);
        ground = false;

        // Parts 0, 2 to 5 and 7 start unrotated, and parts 1 and 6 start turned 180 degrees about
        // y.
        for (int i = 0; i < 8; i++) {
            if ((i >= 2 && i <= 5) || i == 7 || i == 0) {
                elem[i].localRotation = Quaternion.identity;
            } else {
                elem[i].localRotation = Quaternion.Euler(0,180,0);
            }
        }

        transform.localRotation = Quaternion.Euler(0,180,0);

        rBody.angularVelocity = Vector3.zero;
        rBody.velocity = Vector3.zero;
    }

    public override void CollectObservations(VectorSensor sensor)
    {
        for (int i = 0; i < 8; i++) {
            sensor.AddObservation(elem[i].localEulerAngles.z);
        }
        sensor.AddObservation(transform.localEulerAngles.z);
        sensor.AddObservation(transform.localEulerAngles.x);
    }

    public override void OnActionReceived(ActionBuffers actionBuffers)
    {
        for(int i = 0; i < 8; i++) {
            // With coef 5, any action beyond ±0.2 gives a one-degree step: 0.3 becomes 1.5, so it
            // gives +1, and -0.1 becomes -0.5, so it gives no turn.
            if (actionBuffers.ContinuousActions[i] * coef < -1) {
                move(i, -1f);
            }  else if (actionBuffers.ContinuousActions[i] * coef > 1) {
                move(i, 1f);
            } else {
                move(i, 0f);
            }
            
        }

        // Negative while the body is left of the wall; at reset it is 0 - 5 = -5.
        float distance = transform.localPosition.x - Wall.localPosition.x;

        for (int i = 0; i < 8; i++) {
          // Euler z lies in [0, 360), so this range means a joint bent more than 90 degrees either
          // way; return skips the reward.
          if (elem[i].localEulerAngles.z > 90f && elem[i].localEulerAngles.z < 270f) {
              print("end angle");
              EndEpisode();   
              return;
          }
        }

        if (distance > 0) {
            print("end wall");
            EndEpisode();
        } else if (transform.localPosition.y < -1f) {
            print("end fall");
            EndEpisode();
        } else if (ground) {
            print("end ground");
            EndEpisode();
        } else if (distance < -4 && distance > -6) {
            SetReward(1);
            print(1);
        } else {
            SetReward(0.1f);
            print(0.1f);
        }
    }

    /// <summary>
    /// Gives zero for all eight actions, so manual control holds every joint still.
    /// </summary>
    public override void Heuristic(in ActionBuffers actionsOut)
    {
        var continuousActionsOut = actionsOut.ContinuousActions;
        continuousActionsOut[0] = 0;
        continuousActionsOut[1] = 0;
        continuousActionsOut[6] = 0;
        continuousActionsOut[7] = 0;
        continuousActionsOut[2] = 0;
        continuousActionsOut[3] = 0;
        continuousActionsOut[4] = 0;
        continuousActionsOut[5] = 0;
    }
}
