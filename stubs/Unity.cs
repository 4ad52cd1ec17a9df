// Stand-in for the Unity and ML-Agents members that src/ calls: no physics, rendering or trainer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3(float x, float y, float z)
    {
        public float x = x, y = y, z = z;
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    // Holds Euler angles: the scripts only turn about z after Euler.
    public struct Quaternion(Vector3 eulerAngles)
    {
        public Vector3 eulerAngles = eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(new Vector3(x, y, z));
    }

    /// <summary>
    /// This is a settable field so callers can fix the frame step; Unity's Time.deltaTime is
    /// read-only and set by the engine.
    /// </summary>
    public static class Time { public static float deltaTime; }

    public class GameObject
    {
        public string name;
        readonly List<Component> components = new();

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => GetComponent<Transform>();
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Only non-public instance methods are found here, and a missing receiver is ignored;
        /// Unity also calls public methods.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (var component in components) {
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, value == null ? null : new[] { value });
            }
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Nothing has a parent, so local and world values are the same.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation;

        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 localEulerAngles { get { var e = localRotation.eulerAngles; return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); } }
        public void Rotate(Vector3 eulers) => localRotation.eulerAngles += eulers;
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public class Rigidbody : Component { public Vector3 velocity, angularVelocity; }

    public class Collider : Component { }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// This writes straight to the console, which the tests capture, whereas Unity's print goes
        /// to Debug.Log.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }
}

namespace Unity.MLAgents
{
    using UnityEngine;
    using Unity.MLAgents.Actuators;
    using Unity.MLAgents.Sensors;

    public class Agent : MonoBehaviour
    {
        public float Reward;
        public virtual void OnEpisodeBegin() { }
        public virtual void CollectObservations(VectorSensor sensor) { }
        public virtual void OnActionReceived(ActionBuffers actions) { }
        public virtual void Heuristic(in ActionBuffers actionsOut) { }
        public void SetReward(float reward) => Reward = reward;
        public void EndEpisode() => OnEpisodeBegin();
    }
}

namespace Unity.MLAgents.Actuators
{
    public class ActionBuffers(float[] continuousActions)
    {
        public float[] ContinuousActions = continuousActions;
    }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        public List<float> Observations = new();
        public void AddObservation(float observation) => Observations.Add(observation);
    }
}
