// Stand-in for UnityEngine.Object: identity, destroyed-equals-null, Destroy, Find*, Instantiate (deep copy with remapping).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => (other == null || other is Object) && Same(this, other as Object);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        static bool Same(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la && !lb) return true;
            return la && lb && ReferenceEquals(a, b);
        }
        public static bool operator ==(Object x, Object y) => Same(x, y);
        public static bool operator !=(Object x, Object y) => !Same(x, y);
        public static implicit operator bool(Object exists) => Alive(exists);

        public static void Destroy(Object obj) { if (Alive(obj)) EngineHost.s_PendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>()
        {
            foreach (object o in EngineHost.LiveObjects(typeof(T))) return (T)o;
            return default;
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (object o in EngineHost.LiveObjects(type)) return (Object)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>()
        {
            List<T> list = new List<T>();
            foreach (object o in EngineHost.LiveObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, false, (position, rotation));

        static Object Clone(Object original, Transform parent, bool useParent, (Vector3, Quaternion)? pose)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // This is a shallow copy, so lists, arrays and other reference fields stay shared
                // with the original, while Unity's Instantiate copies an asset's serialized data
                // into new objects.
                Object copy = (Object)original.MemberwiseCloneInternal();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            EngineHost.s_DeferAwake++;
            GameObject root;
            try
            {
                root = CopyTree(srcGo, null, map, pairs);
                foreach (var (src, dst) in pairs) CopyComponent(src, dst, map);
                root.name = srcGo.name + "(Clone)";
                Transform t = root.transform, st = srcGo.transform;
                if (pose.HasValue) { t.position = pose.Value.Item1; t.rotation = pose.Value.Item2; }
                else if (useParent) t.SetParent(parent, false);
                else { t.position = st.position; t.rotation = st.rotation; t.localScale = st.lossyScale; }
            }
            finally { EngineHost.s_DeferAwake--; }
            if (root.Running) EngineHost.RunningChanged(root, true);
            return map[original];
        }

        object MemberwiseCloneInternal()
        {
            Object o = (Object)MemberwiseClone();
            o.m_InstanceID = ++s_NextId;
            return o;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf; go.m_Tag = src.m_Tag; go.m_Layer = src.m_Layer;
            map[src] = go;
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = go.Attach(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_Children.ToArray()) CopyTree(child.gameObject, t, map, pairs);
            return go;
        }

        // game types copy Unity's serialized fields; engine types (this assembly) copy all instance fields
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
            CopyFields(src, dst, map, 0);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    if (!Copyable(f.FieldType, engine)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), engine, map, depth));
                }
            }
        }

        static bool Copyable(Type t, bool engine)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Nested collections such as an int[][] or a List of Lists pass this check and are
            // copied, whereas Unity's serializer drops them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType(), engine);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0], engine);
            // Any value type counts as copyable for game types, while Unity's serializer skips a
            // custom struct that lacks the Serializable attribute.
            if (engine || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CloneValue(object v, bool engine, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), engine, map, depth), i);
                return r;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) r.Add(CloneValue(e, engine, map, depth));
                return r;
            }
            if (engine && type.Assembly != s_Engine) return v;
            if (depth >= 10) return null;
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
