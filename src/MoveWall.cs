using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

public class MoveWall : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
        // Moves the wall 0.5 units per second toward negative x, independent of frame rate.
        transform.position += new Vector3(-0.5f * Time.deltaTime, 0, 0);
    }
}
