// Stand-in for the Unity engine: only the members that the plug-in, its DynamicSkins classes and the
// start call. Objects, hierarchies and components; no physics, no rendering and no frame loop.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // False for null and for a destroyed object, as in Unity
        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        // Copies the hierarchy and its components under parent
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Destroys at once: the object counts as destroyed and leaves its parent or GameObject
        public static void Destroy(Object obj) => obj.DestroyNow();

        internal virtual void DestroyNow() => destroyed = true;

        // Runs a message method such as Awake or Start, public or not
        internal static void SendMessage(object target, string methodName) =>
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public Transform transform => (Transform)components[0];

        // Runs the new component's Awake and then its Start: the stand-in has no frame loop
        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            SendMessage(component, "Awake");
            SendMessage(component, "Start");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        // Itself first, then its children depth first
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name);
            foreach (var component in components.Skip(1))
            {
                // Each component is copied field by field, so any reference it holds, such as a
                // renderer's bones or a DynamicBone's root, still points into the original
                // hierarchy. Unity instead points references inside the copied hierarchy at the
                // copies. The copied components also get no Awake here, unlike Unity, which runs
                // it on instantiation.
                copy.Attach(component.Clone());
            }
            copy.transform.SetParent(parent);
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            transform.SetParent(null);
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            components.ForEach(component => component.destroyed = true);
            destroyed = true;
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal Component Clone() => (Component)MemberwiseClone();

        internal override void DestroyNow()
        {
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones;
        public Mesh sharedMesh;
    }

    public class ScriptableObject : Object
    {
        // Runs the new object's Awake, as Unity does
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var instance = new T();
            SendMessage(instance, "Awake");
            return instance;
        }
    }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Shader : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class AnimationCurve
    {
    }

    public static class Random
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}
