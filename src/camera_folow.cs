/*
 * Keeps the camera level with the Agent object's x each frame, leaving y and z unchanged.
 */
using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

public class camera_folow : MonoBehaviour
{
    public GameObject Agent;
    

    // Update is called once per frame
    void Update()
    {         
        transform.position = new Vector3(Agent.transform.position.x, transform.position.y, transform.position.z); 
    }
}
