// A plain stand-in of the Unity engine, for running these scripts without Unity.
// It holds only what src/ and the example host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Clones a GameObject with its components into the scene, as "Name(Clone)".
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            // Only this object's components are copied, and shallowly; its children are not,
            // unlike Unity, which clones the whole hierarchy.
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour behaviour) behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
            }
            return copy;
        }

        // Takes the object and its children out of the scene.
        public static void Destroy(Object obj)
        {
            GameObject gameObject = (GameObject)obj;
            // Removal is immediate and the argument must be a GameObject. Unity destroys after the
            // current Update loop and also accepts components.
            GameObject.scene.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children) Destroy(child.gameObject);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        // Unity's log
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class GameObject : Object
    {
        // the objects of the active scene, in the order they were made
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => scene.Find(g => g.name == name && g.activeInHierarchy);
    }

    public class Transform : Component
    {
        /// <summary>
        /// Moving a parent here leaves its children where they are; in Unity, children move with
        /// their parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        // finds a child by name, active or not
        public Transform Find(string childName) => children.Find(c => c.gameObject.name == childName);
        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 axis, float angle)
        {
            float half = angle * (float)Math.PI / 360f, sin = (float)Math.Sin(half);
            rotation = rotation * new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        // seeded the same on every start, so that a play repeats
        static System.Random generator = new System.Random(1);
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s per frame, unlike Unity's measured frame time, so 60 steps are exactly
        /// one second.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Application
    {
        /// <summary>
        /// Stored only; no frame here is paced by it, as Unity's are.
        /// </summary>
        public static int targetFrameRate;
    }

    public enum KeyCode { A, D, E, W }

    public static class Input
    {
        // set by PlayerLoop.Step for each frame
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
    }

    public class Animator : Behaviour
    {
        internal string state;
        public void Play(string stateName) => state = stateName;
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.scene.Find(g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>();
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class HideInInspector : Attribute { }
}
