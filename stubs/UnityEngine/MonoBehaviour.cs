// Stand-in for Unity's scripting runtime: MonoBehaviour (invokes, coroutines), yield instructions and Time.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            if (m is null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name);
                return null;
            }
            return EngineLoop.StartRoutine(this, EngineLoop.Call(this, m, null) as IEnumerator, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && ReferenceEquals(routine.m_Owner, this)) routine.m_Done = true;
        }

        public void StopCoroutine(string methodName) => EngineLoop.StopRoutines(this, methodName);
        public void StopAllCoroutines() => EngineLoop.StopRoutines(this, null);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Realtime, Fixed, Routine }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;
        internal double m_Until;
        internal Coroutine m_Awaited;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        internal static double s_Time, s_Realtime;
        internal static float s_Delta, s_Unscaled, s_Scale = 1f, s_Fixed = 0.02f;
        internal static int s_Frame;
        internal static bool s_InFixed;

        public static float time => (float)s_Time;
        public static float deltaTime => s_InFixed ? s_Fixed : s_Delta;
        public static float unscaledDeltaTime => s_Unscaled;
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static float timeScale { get => s_Scale; set => s_Scale = Math.Max(0f, value); }
        public static float fixedDeltaTime { get => s_Fixed; set => s_Fixed = value; }
        public static int frameCount => s_Frame;

        internal static void Advance(float dt)
        {
            s_Unscaled = dt;
            // The frame delta is used exactly as passed in, with no upper limit, unlike Unity,
            // which caps deltaTime at Time.maximumDeltaTime.
            s_Delta = dt * s_Scale;
            s_Time += s_Delta;
            s_Realtime += dt;
            s_Frame++;
        }

        internal static void Reset()
        {
            s_Time = s_Realtime = 0;
            s_Delta = s_Unscaled = 0f;
            s_Scale = 1f;
            s_Fixed = 0.02f;
            s_Frame = 0;
            s_InFixed = false;
        }
    }
}
