// Stand-in for Unity's serializer: which fields are serialized, never-null serialized fields, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nested plain classes are followed only 7 levels deep here, whereas Unity's serialization
        /// depth limit is 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Assembly Own = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t is not null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (IsSerialized(f)) list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == Own) return true;
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsPlainSerializable(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string)
            && (t.Attributes & TypeAttributes.Serializable) != 0
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        static object Create(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor is not null)
            {
                try { return ctor.Invoke(null); }
                catch (TargetInvocationException) { }
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void FillNulls(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || f.GetValue(obj) is not null) continue;
                object value = null;
                if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) value = Activator.CreateInstance(t);
                else if (IsPlainSerializable(t) && depth < MaxDepth)
                {
                    value = Create(t);
                    FillNulls(value, depth + 1);
                }
                if (value is not null) f.SetValue(obj, value);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src is null)
            {
                // Objects outside a GameObject tree are copied shallowly here and share their
                // reference fields with the original, whereas Unity's Instantiate copies their
                // serialized data.
                Object copy = original.ShallowCopy();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root;
            EngineLoop.Suspend++;
            try
            {
                root = CopyTree(src, map, pairs);
                root.m_Name = src.m_Name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
                if (parent is not null) root.transform.SetParent(parent, false);
                if (placed)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally { EngineLoop.Suspend--; }
            EngineLoop.RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.m_Name) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
            Transform st = src.transform, t = go.transform;
            map[src] = go;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                EngineLoop.Track(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                Transform ct = CopyTree(child.m_GameObject, map, pairs).transform;
                ct.m_Parent = t;
                t.m_Children.Add(ct);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a when a.Rank == 1:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
            }
            Type t = value.GetType();
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth));
                return list;
            }
            if (IsPlainSerializable(t) && depth < MaxDepth)
            {
                object copy = Create(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // A value of a type Unity would not serialize, such as a dictionary, is handed to the
            // copy as the same reference. Unity's Instantiate instead leaves such a field at the
            // value the new object was constructed with.
            return value;
        }
    }
}
