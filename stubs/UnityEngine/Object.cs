// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform): only
// the members the scripts call. The engine is not rebuilt; Host plays its part at run time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Unity's check: false for null and for an object the host has destroyed.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Copies a GameObject with its components and children; the copies are woken as new
        /// objects are.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            List<MonoBehaviour> added = new List<MonoBehaviour>();
            // Only a GameObject can be copied here. Unity also takes a component and returns that
            // component on the copy.
            GameObject copy = Copy((GameObject)(Object)original, added);
            foreach (MonoBehaviour behaviour in added)
            {
                Host.Add(behaviour);
            }
            return (T)(Object)copy;
        }

        private static GameObject Copy(GameObject original, List<MonoBehaviour> added)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.layer = original.layer;
            copy.isStatic = original.isStatic;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                // This is a shallow copy: references to objects inside the original still point at
                // them. Unity instead redirects such references to the matching copies.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is MonoBehaviour behaviour)
                {
                    added.Add(behaviour);
                }
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, added).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Does nothing here. In Unity it keeps the object when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in Host.GameObjects)
            {
                T found = gameObject.GetComponent<T>();
                if (found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public bool isStatic;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.GameObjects.Add(this);
        }

        /// <summary>
        /// Adds the component and wakes it at once, as the engine does.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Object
        {
            if (transform is T self)
            {
                return self;
            }
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Object
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// This object's component first, then each parent's in turn.
        /// </summary>
        public T GetComponentInParent<T>() where T : Object
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                T found = current.GetComponent<T>();
                if (found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        /// <summary>
        /// The local values are kept as they are, whatever worldPositionStays says.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        /// <summary>
        /// Local to world: scale, then rotation about Z, X and Y in that order, then position, up
        /// through each parent.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = new Vector3(position.x * localScale.x, position.y * localScale.y, position.z * localScale.z);
            p = Rotate(p, 2, localEulerAngles.z);
            p = Rotate(p, 0, localEulerAngles.x);
            p = Rotate(p, 1, localEulerAngles.y);
            p = p + localPosition;
            return parent != null ? parent.TransformPoint(p) : p;
        }

        private static Vector3 Rotate(Vector3 p, int axis, float degrees)
        {
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
            switch (axis)
            {
                case 0: return new Vector3(p.x, p.y * cos - p.z * sin, p.y * sin + p.z * cos);
                case 1: return new Vector3(p.x * cos + p.z * sin, p.y, p.z * cos - p.x * sin);
                default: return new Vector3(p.x * cos - p.y * sin, p.x * sin + p.y * cos, p.z);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class Collider : Component
    {
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// 0 is X, 1 is Y and 2 is Z.
        /// </summary>
        public int direction = 1;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }
}
