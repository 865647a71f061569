// Stand-in for Unity's player loop (the host's part, not Unity's API): frames, messages, invokes, coroutines, destroys, scene loads, reported collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class Invocation
        {
            public MonoBehaviour target;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        const double Epsilon = 1e-4;

        public static readonly List<string> Errors = new List<string>();
        public static string CurrentScene { get; private set; } = "";

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static int Suspend;

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static string s_QueuedLoad;
        static double s_Accumulator;

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - Epsilon);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour b in s_Behaviours.ToArray()) EnsureStarted(b);
            s_Accumulator += Time.s_Delta;
            // At most ten fixed steps run per frame, and any backlog of more than one step is then
            // cut to under one step. With dt 0.5 and a 0.02 fixed step, ten steps run and the
            // remaining 0.3 seconds is cut, so about fifteen steps are lost. Unity instead limits
            // catch-up through Time.maximumDeltaTime.
            for (int n = 0; n < 10; n++)
            {
                float fdt = Time.s_Fixed > 0f ? Time.s_Fixed : 0.02f;
                if (s_Accumulator + 1e-6 < fdt) break;
                s_Accumulator -= fdt;
                FixedStep();
            }
            float step = Time.s_Fixed > 0f ? Time.s_Fixed : 0.02f;
            if (s_Accumulator >= step) s_Accumulator %= step;
            Broadcast("Update");
            RunInvokes();
            RunRoutines(false);
            Broadcast("LateUpdate");
            RunDestroys();
            if (s_QueuedLoad is not null)
            {
                string name = s_QueuedLoad;
                s_QueuedLoad = null;
                LoadSceneNow(name);
            }
        }

        static void FixedStep()
        {
            Time.s_InFixed = true;
            try
            {
                Broadcast("FixedUpdate");
                RunRoutines(true);
            }
            finally { Time.s_InFixed = false; }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Live || b.m_Destroyed) continue;
                EnsureStarted(b);
                if (b.m_Live && !b.m_Destroyed) Send(b, message);
            }
        }

        static void EnsureStarted(MonoBehaviour b)
        {
            if (b.m_Started || !b.m_Live || b.m_Destroyed) return;
            b.m_Started = true;
            if (Send(b, "Start") is IEnumerator routine) StartRoutine(b, routine, null);
        }

        public static void LoadSceneNow(string name)
        {
            if (!s_Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent is null && !go.m_KeepOnLoad) DestroyTree(go);
            Purge();
            CurrentScene = name;
            Suspend++;
            try { build(); }
            catch (Exception e) { Report(e); }
            finally { Suspend--; }
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed)
                    foreach (Component c in go.m_Components.ToArray()) Refresh(c);
        }

        internal static void QueueLoad(string name)
        {
            if (s_Scenes.ContainsKey(name)) s_QueuedLoad = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
        }

        public static void ReportCollision(GameObject a, GameObject b)
        {
            Collider ca = FindCollider(a), cb = FindCollider(b);
            // Collisions arrive only when the host reports them. Unity's rule that one of the pair
            // must carry a non-kinematic Rigidbody is not applied.
            if (!Usable(ca) || !Usable(cb) || Physics.IsIgnored(ca, cb)) return;
            Deliver(ca, cb);
            Deliver(cb, ca);
        }

        static Collider FindCollider(GameObject go)
        {
            if (Object.IsNull(go)) return null;
            Collider c = go.GetComponent<Collider>();
            if (c is not null) return c;
            Collider[] all = go.GetComponentsInChildren<Collider>(true);
            return all.Length > 0 ? all[0] : null;
        }

        static bool Usable(Collider c) => !Object.IsNull(c) && c.enabled && c.m_GameObject.activeInHierarchy;

        static void Deliver(Collider self, Collider other)
        {
            Rigidbody selfBody = self.attachedRigidbody, otherBody = other.attachedRigidbody;
            GameObject otherObject = otherBody is not null ? otherBody.m_GameObject : other.m_GameObject;
            Vector3 p = self.transform.position, q = other.transform.position;
            // The single contact is made up from the two transform positions: the midpoint, with a
            // normal pointing from the other object toward this one. Unity's physics takes
            // contacts from the collider shapes.
            var collision = new Collision
            {
                collider = other,
                gameObject = otherObject,
                transform = otherObject.transform,
                contacts = new[] { new ContactPoint { point = (p + q) * 0.5f, normal = (p - q).normalized } },
                relativeVelocity = (selfBody is not null ? selfBody.velocity : Vector3.zero) - (otherBody is not null ? otherBody.velocity : Vector3.zero)
            };
            SendCollision(self.m_GameObject, collision);
            if (selfBody is not null && !ReferenceEquals(selfBody.m_GameObject, self.m_GameObject))
                SendCollision(selfBody.m_GameObject, collision);
        }

        static void SendCollision(GameObject go, Collision collision)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is not MonoBehaviour b || b.m_Destroyed) continue;
                MethodInfo m = FindMethod(b.GetType(), "OnCollisionEnter", typeof(Collision));
                if (m is not null) Call(b, m, new object[] { collision });
                else if ((m = FindMethod(b.GetType(), "OnCollisionEnter")) is not null) Call(b, m, null);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (Coroutine co in s_Routines) co.m_Done = true;
            objects.Clear();
            components.Clear();
            s_Behaviours.Clear();
            s_Invokes.Clear();
            s_Routines.Clear();
            s_Destroys.Clear();
            Physics.s_Ignored.Clear();
            Errors.Clear();
            s_QueuedLoad = null;
            s_Accumulator = 0;
            Suspend = 0;
            Time.Reset();
            PlayerPrefs.Unload();
            Random.InitState(Random.DefaultSeed);
            CurrentScene = "";
        }

        internal static void Track(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour b) s_Behaviours.Add(b);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Destroyed || go.m_Dying) return;
            foreach (Component c in go.m_Components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        internal static void Refresh(Component c)
        {
            if (c is not Behaviour b || b.m_Destroyed || b.m_Dying) return;
            GameObject go = b.m_GameObject;
            if (b is MonoBehaviour mb && !go.activeInHierarchy) StopRoutines(mb, null);
            if (Suspend > 0) return;
            if (!b.m_Awoken && go.activeInHierarchy)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            bool live = b.m_Awoken && b.enabled && !b.m_Destroyed && !b.m_Dying && go.activeInHierarchy;
            if (live == b.m_Live) return;
            b.m_Live = live;
            Send(b, live ? "OnEnable" : "OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name, Type arg = null)
        {
            var key = (type, name, arg);
            if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
            Type[] args = arg is null ? Type.EmptyTypes : new[] { arg };
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; m is null && t is not null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethod(name, flags, null, args, null);
            return s_Methods[key] = m;
        }

        static object Send(Behaviour b, string message)
        {
            if (b is not MonoBehaviour) return null;
            MethodInfo m = FindMethod(b.GetType(), message);
            return m is null ? null : Call(b, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            string text = e.ToString();
            Console.Error.WriteLine(text);
            Errors.Add(text);
        }

        internal static void AddInvoke(MonoBehaviour target, string name, float delay, float rate)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m is null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new Invocation { target = target, name = name, method = m, due = Time.s_Time + delay, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour target, string name)
        {
            foreach (Invocation inv in s_Invokes)
                if (ReferenceEquals(inv.target, target) && (name is null || inv.name == name)) inv.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour target, string name)
        {
            foreach (Invocation inv in s_Invokes)
                if (!inv.cancelled && ReferenceEquals(inv.target, target) && inv.name == name) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                for (int guard = 0; !inv.cancelled && Time.s_Time + Epsilon >= inv.due && guard < 100; guard++)
                {
                    if (inv.target.m_Destroyed) { inv.cancelled = true; break; }
                    if (inv.rate > 0f) inv.due += inv.rate;
                    else inv.cancelled = true;
                    Call(inv.target, inv.method, null);
                }
            }
            s_Invokes.RemoveAll(inv => inv.cancelled);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine is null) return null;
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            s_Routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in s_Routines)
                if (ReferenceEquals(co.m_Owner, owner) && (method is null || co.m_Method == method)) co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more) co.m_Done = true;
            if (co.m_Done) return;
            co.m_Frame = Time.s_Frame + 1;
            co.m_Wait = Coroutine.Wait.Frame;
            // Any other yielded value, including a CustomYieldInstruction such as WaitUntil,
            // resumes after one frame here, whereas Unity keeps it waiting until the instruction
            // is done. WaitForEndOfFrame likewise resumes after the next frame's Update, not at
            // the end of the current frame.
            switch (co.m_Routine.Current)
            {
                case WaitForSeconds w:
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_Until = Time.s_Time + w.m_Seconds;
                    break;
                case WaitForSecondsRealtime w:
                    co.m_Wait = Coroutine.Wait.Realtime;
                    co.m_Until = Time.s_Realtime + w.m_Seconds;
                    break;
                case WaitForFixedUpdate:
                    co.m_Wait = Coroutine.Wait.Fixed;
                    break;
                case Coroutine other when !other.m_Done:
                    co.m_Wait = Coroutine.Wait.Routine;
                    co.m_Awaited = other;
                    break;
            }
        }

        static void RunRoutines(bool fixedStep)
        {
            foreach (Coroutine co in s_Routines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if ((co.m_Wait == Coroutine.Wait.Fixed) != fixedStep) continue;
                bool due = co.m_Wait switch
                {
                    Coroutine.Wait.Fixed => true,
                    Coroutine.Wait.Seconds => Time.s_Time + Epsilon >= co.m_Until,
                    Coroutine.Wait.Realtime => Time.s_Realtime + Epsilon >= co.m_Until,
                    Coroutine.Wait.Routine => co.m_Awaited.m_Done,
                    _ => true
                };
                if (due && (fixedStep || Time.s_Frame >= co.m_Frame)) Advance(co);
            }
            s_Routines.RemoveAll(co => co.m_Done);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            s_Destroys.Add((obj, Time.s_Time + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = new List<Object>();
                s_Destroys.RemoveAll(d =>
                {
                    if (Time.s_Time + Epsilon < d.due) return false;
                    due.Add(d.obj);
                    return true;
                });
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
            Purge();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
                    break;
                case Component c:
                    c.m_Dying = true;
                    if (c is Behaviour b) Retire(b);
                    c.m_Destroyed = true;
                    c.m_GameObject.m_Components.Remove(c);
                    Forget(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject root)
        {
            var tree = new List<GameObject>();
            Gather(root, tree);
            foreach (GameObject go in tree)
            {
                go.m_Dying = true;
                foreach (Component c in go.m_Components) c.m_Dying = true;
            }
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Live) { b.m_Live = false; Send(b, "OnDisable"); }
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Awoken) Send(b, "OnDestroy");
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    Forget(c);
                }
            }
            Transform t = root.transform;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = null;
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            if (go.m_Destroyed || go.m_Dying) return;
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children) Gather(child.m_GameObject, tree);
        }

        static void Retire(Behaviour b)
        {
            if (b.m_Live)
            {
                b.m_Live = false;
                Send(b, "OnDisable");
            }
            if (b.m_Awoken) Send(b, "OnDestroy");
        }

        static void Forget(Component c)
        {
            if (c is not MonoBehaviour b) return;
            CancelInvokes(b, null);
            StopRoutines(b, null);
        }

        static void Purge()
        {
            objects.RemoveAll(o => o.m_Destroyed);
            components.RemoveAll(c => c.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }
    }
}
