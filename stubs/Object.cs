// Stand-in for the Unity engine's object model: UnityEngine.Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour and Coroutine. A plain replacement so the
// game's scripts build and run under the .NET SDK; the player loop that drives them is Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        internal virtual bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && o.IsAlive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool la = a;
            bool lb = b;
            if (!la || !lb)
            {
                return la == lb;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return (other is Object o) ? this == o : (null == other && !this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_Active = true;
        [NonSerialized] private readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// A new object is a root of the scene; a RectTransform among the types makes it a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = (Array.IndexOf(components, typeof(RectTransform)) >= 0) ? new RectTransform() : new Transform();
            Attach(m_Transform);
            Engine.s_Roots.Add(m_Transform);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || m_Destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return (null != parent) ? parent.gameObject.activeInHierarchy : Engine.s_Roots.Contains(m_Transform);
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            m_Active = value;
            if (value)
            {
                Engine.Wake(this);
            }
            else
            {
                Engine.Sleep(this);
            }
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is Behaviour && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Unity's GetComponentInChildren() without includeInactive looks only at active objects;
        /// this search also returns components on inactive ones, depth first, this object before
        /// its children.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in m_Transform.m_Children)
            {
                if (null != found)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        internal override bool IsAlive
        {
            get { return !m_Destroyed && null != m_GameObject && !m_GameObject.m_Destroyed; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }
    }

    /// <summary>
    /// Positions and scales compose down the hierarchy; rotation is kept but not applied to children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        public Vector3 eulerAngles
        {
            // Unity's eulerAngles is the world rotation; here it reads and writes the local
            // angles, so a parent's rotation is never added.
            get { return localEulerAngles; }
            set { localEulerAngles = value; }
        }

        public Vector3 lossyScale
        {
            get { return (null != m_Parent) ? Vector3.Scale(m_Parent.lossyScale, localScale) : localScale; }
        }

        public Vector3 position
        {
            get { return (null != m_Parent) ? m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition) : localPosition; }
            set { localPosition = (null != m_Parent) ? Vector3.Divide(value - m_Parent.position, m_Parent.lossyScale) : value; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 scale = lossyScale;
            if (null != m_Parent)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                Engine.s_Roots.Remove(this);
            }
            m_Parent = newParent;
            if (null != newParent)
            {
                newParent.m_Children.Add(this);
            }
            else
            {
                Engine.s_Roots.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
                localScale = (null != newParent) ? Vector3.Divide(scale, newParent.lossyScale) : scale;
            }
        }

        public Transform Find(string childName)
        {
            // Only a direct child with exactly this name is found; Unity's Find also follows a
            // path such as a/b through grandchildren.
            return m_Children.Find((Transform t) => t.name == childName);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        /// <summary>
        /// offsetMin is a plain field here; in Unity setting it moves anchoredPosition and
        /// sizeDelta.
        /// </summary>
        public Vector2 offsetMin;

        public Rect rect
        {
            // The rect is sizeDelta centred on a middle pivot; in Unity it also depends on the
            // anchors, pivot and parent size, and equals sizeDelta only when the anchors meet.
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Live;
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            // Changing enabled only stores the flag here; Unity also calls OnEnable or OnDisable
            // on the script.
            set { m_Enabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && IsAlive && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (null != routine)
            {
                routine.m_Done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal int m_Frame;
        internal bool m_Done;
    }
}
