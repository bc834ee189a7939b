// Stand-in for Unity's object model (UnityEngine): objects, components, transforms and behaviours; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        /// <summary>
        /// Object has no == operator here, so a destroyed object still compares unequal to null and
        /// only this flag marks it. Unity's overloaded == makes a destroyed object compare equal to
        /// null.
        /// </summary>
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>Copies the hierarchy; references inside it point at the copies.</summary>
        public static GameObject Instantiate(GameObject original) { return EngineLoop.Copy(original); }

        public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }

        /// <summary>
        /// This stub does nothing with the object. Unity keeps the object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == m_Active) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) EngineLoop.Activate(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            EngineLoop.InitSerialized(c);
            if (activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            EngineLoop.components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Self first, then active children depth-first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            foreach (var c in components) if (c is T t) list.Add(t);
            foreach (var child in transform.children)
                if (child.gameObject.activeSelf) child.gameObject.Collect(list);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
    }

    /// <summary>Position and rotation relative to the parent; no scale.</summary>
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Transform parent { get { return m_Parent; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition; }
            set { localPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform FindChild(string childName) { return children.Find(c => c.name == childName); }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            float flat = MathF.Sqrt(d.x * d.x + d.z * d.z);
            rotation = Quaternion.Euler(-MathF.Atan2(d.y, flat) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.awoken) EngineLoop.Enable(mb, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;

        /// <summary>Calls the parameterless method of that name after the given seconds.</summary>
        public void Invoke(string methodName, float time) { EngineLoop.Later(this, methodName, time); }

        /// <summary>Runs at once up to the first yield.</summary>
        public void StartCoroutine(IEnumerator routine) { EngineLoop.Run(this, routine); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ImageEffectOpaque : Attribute { }
}
