// Stand-in for UnityEngine.GameObject: components, tag, layer, active state, message sending.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroy, m_Asset, m_Dying;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_Transform = (Transform)Attach(typeof(Transform));
            EngineHost.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;
        /// <summary>
        /// Any string is stored, while Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        /// <summary>
        /// Any int is kept, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        internal GameObject Root { get { Transform t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.gameObject; } }
        // active, in a scene (not an asset) and alive: gets Awake/Start/Update
        internal bool Running => !m_Destroyed && activeInHierarchy && !Root.m_Asset;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = Running;
            m_ActiveSelf = value;
            if (Running != was) EngineHost.RunningChanged(this, !was);
        }

        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// RequireComponent and DisallowMultipleComponent attributes are not honoured in this stub,
        /// while Unity adds the required components and refuses a second disallowed one.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) throw new ArgumentException("A GameObject already has a Transform.");
            Component c = Attach(componentType);
            if (c is MonoBehaviour mb && Running) EngineHost.Wake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in m_Transform.m_Children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            foreach (Transform child in m_Transform.m_Children) child.gameObject.Collect(list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        // Sends a message (method with 0 or 1 parameter) to every MonoBehaviour of this object, enabled or not.
        internal void SendMessageToBehaviours(string method, object arg) => SendMessageToBehaviours(method, arg, false);
        internal void SendMessageToBehaviours(string method, object arg, bool enabledOnly)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || (enabledOnly && !mb.m_Enabled)) continue;
                MethodInfo m = EngineHost.FindMessage(mb.GetType(), method, arg);
                if (m == null) continue;
                EngineHost.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }
    }
}
