// Stand-in for the Unity engine (not the engine): objects, game objects, components, transforms,
// behaviours and assets. A destroyed Object compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// This stub gives only the name, whereas Unity's ToString adds the object's type in
        /// brackets after it.
        /// </summary>
        public override string ToString() { return name; }

        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// The object is destroyed at once, so it compares equal to null straight after this call,
        /// whereas Unity waits until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj) { Destroy(obj); }

        /// <summary>Marks the root of the object's hierarchy to survive scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // For an object that has a parent, this stub marks the root of its hierarchy instead,
            // whereas Unity honours DontDestroyOnLoad only on root objects and otherwise logs a
            // warning.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.persistent = true;
        }

        /// <summary>Copies a game object (a prefab or a scene object) into the scene, components and children.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // This stub can copy only game objects: a component passed here fails this cast,
            // whereas Unity's Instantiate also accepts components.
            var source = (GameObject)(Object)original;
            GameObject copy = source.Clone(null);
            copy.name = source.name + "(Clone)";
            Host.WakeUp(copy);
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        internal bool persistent;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            Attach(new Transform());
            if (!asset)
                Host.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Host.WakeUp(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adding a RectTransform replaces the object's Transform, as UI objects have one.</summary>
        public Component AddComponent(Type type)
        {
            // As in the engine, a script's class is set up when it is first constructed, where
            // Resources refuses to load.
            Component component;
            Resources.constructing = typeof(MonoBehaviour).IsAssignableFrom(type);
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                component = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Resources.constructing = false;
            }
            if (component is Transform t)
                ReplaceTransform(t);
            else
                Attach(component);
            if (activeInHierarchy)
                Host.Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return default(T);
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
                transform = t;
            components.Add(component);
        }

        void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.children.AddRange(old.children);
            foreach (Transform child in t.children)
                child.parentTransform = t;
            t.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
            components[components.IndexOf(old)] = t;
            transform = t;
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name, false) { tag = tag, active = active };
            copy.components.Clear();
            foreach (Component c in components)
            {
                Component cc = c.Copy();
                cc.gameObject = copy;
                cc.awoken = cc.started = false;
                if (cc is Transform t)
                {
                    t.children.Clear();
                    t.parentTransform = parent;
                    if (parent != null)
                        parent.children.Add(t);
                    copy.transform = t;
                }
                copy.components.Add(cc);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Clone(copy.transform);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            base.DestroyNow();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components)
                c.destroyed = true;
            if (transform.parentTransform != null)
                transform.parentTransform.children.Remove(transform);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        /// <summary>Behaviours, renderers and colliders can be switched off.</summary>
        public bool enabled { get; set; } = true;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component Copy() { return (Component)MemberwiseClone(); }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal override Component Copy()
        {
            var t = (Transform)Activator.CreateInstance(GetType(), true);
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
            if (this is RectTransform r)
                ((RectTransform)t).anchoredPosition = r.anchoredPosition;
            return t;
        }

        public Transform parent { get { return parentTransform; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Inverse(parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Inverse(parent.rotation) * (value - parent.position);
                Vector3 s = parent.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }

        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        /// <summary>Keeps the world position and rotation, as the engine does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Art is a blank placeholder named after its resource path.</summary>
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double wakeAt;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
