// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour and Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal bool m_Destroyed, m_Dying;

        public string name
        {
            get { return this is Component c && c.m_GameObject is not null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && c.m_GameObject is not null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        internal static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>
        /// Equality is by reference only, unlike Unity, whose Equals treats a destroyed object as
        /// equal to null, the same way its == operator does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_Destroyed = copy.m_Dying = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Serializer.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Serializer.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Serializer.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Serializer.Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) =>
            Serializer.Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Serializer.Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineLoop.QueueDestroy(obj, t);

        /// <summary>
        /// For an object that has a parent, this stub marks the root object to be kept, unlike
        /// Unity, which logs a warning and only keeps root objects, or components on them, across
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go is null) return;
            Transform t = go.transform;
            while (t.m_Parent is not null) t = t.m_Parent;
            t.m_GameObject.m_KeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            if (typeof(T).IsAssignableFrom(typeof(GameObject)))
                foreach (GameObject go in EngineLoop.objects)
                    if (!go.m_Destroyed && go.activeInHierarchy && go is T t) found.Add(t);
            foreach (Component c in EngineLoop.components)
                if (c is T t && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_KeepOnLoad;
        readonly Transform m_Transform;

        /// <summary>
        /// Any string can be set as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any integer is stored as the layer here, unlike Unity, which logs an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            EngineLoop.objects.Add(this);
            EngineLoop.Track(m_Transform);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t is not null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed || componentType is null || componentType.IsAbstract || componentType == typeof(Transform)
                || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent failed: " + componentType + " on '" + m_Name + "'");
                return null;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 is not null && !r.m_Type0.IsAbstract && !HasComponent(r.m_Type0)) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.Track(c);
            Serializer.FillNulls(c, 0);
            EngineLoop.Refresh(c);
            return c;
        }

        bool HasComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return true;
            return false;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(m_Transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            GameObject go = t.m_GameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && c is T x) found.Add(x);
            foreach (Transform child in t.m_Children) Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t is not null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found is not null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.m_Destroyed || go.m_Name != path[0] || (rooted && go.m_Transform.m_Parent is not null)) continue;
                GameObject found = Descend(go, path, 1);
                if (found is not null) return found;
            }
            return null;
        }

        static GameObject Descend(GameObject go, string[] path, int index)
        {
            if (index == path.Length) return go.activeInHierarchy ? go : null;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Name != path[index]) continue;
                GameObject found = Descend(child.m_GameObject, path, index + 1);
                if (found is not null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        public bool CompareTag(string tag) => m_GameObject.tag == tag;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken, m_Live, m_Started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineLoop.Refresh(this);
            }
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        [NonSerialized] internal Vector3 m_LocalPosition;
        [NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// The world scale is applied as a per-axis factor before rotation, so a rotated child
        /// under a non-uniformly scaled parent gets no shear, unlike Unity's full matrix transform.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        /// <summary>
        /// This is internal in this stub, unlike Unity, where InverseTransformPoint is public.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return Vector3.Scale(local, Reciprocal(lossyScale));
        }

        static Vector3 Reciprocal(Vector3 v) =>
            new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (Transform t = parent; t is not null; t = t.m_Parent)
                if (ReferenceEquals(t, this)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = parent is null ? scale : Vector3.Scale(scale, Reciprocal(parent.lossyScale));
            }
            EngineLoop.RefreshTree(m_GameObject);
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
    }
}
