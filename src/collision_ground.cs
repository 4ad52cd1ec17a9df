/*
 * Tells the linked RobotAgent it has touched ground when this trigger meets the object named
 * Plane.
 */
using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

public class collision_ground : MonoBehaviour
{
    public GameObject Agent;

    void Update()
    {
    }


    // When Collision
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Plane") // Ground name
        {
            Agent.GetComponent<RobotAgent>().grounded();
        }
    }
}
