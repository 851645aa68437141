// Stand-in of the Unity engine (MonoBehaviour, coroutines and yield instructions, Invoke): coroutines resume on the
// host's frame loop (null: next frame, WaitForSeconds: scaled time, WaitForEndOfFrame, nested coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_kOwner;
        internal IEnumerator m_kRoutine;
        internal string m_stName;
        internal bool m_bDone;
        internal object m_kWait;
        internal float m_fWakeTime;
        internal bool m_bEndOfFrame;

        // Runs the routine up to its next yield; returns false when it has finished.
        internal void Step()
        {
            if (m_bDone) return;
            m_kWait = null;
            m_bEndOfFrame = false;
            bool bMore;
            try { bMore = m_kRoutine.MoveNext(); }
            catch (Exception e) { Engine.Report(e); bMore = false; }
            if (!bMore) { m_bDone = true; return; }
            object y = m_kRoutine.Current;
            if (y is WaitForSeconds) m_fWakeTime = Time.time + ((WaitForSeconds)y).m_fSeconds;
            else if (y is WaitForEndOfFrame) m_bEndOfFrame = true;
            else if (y is IEnumerator && !(y is CustomYieldInstruction)) y = m_kOwner.StartCoroutine((IEnumerator)y);
            m_kWait = y;
        }

        internal bool Ready(bool bEndOfFrame)
        {
            if (m_bDone || m_bEndOfFrame != bEndOfFrame) return false;
            object y = m_kWait;
            if (y is WaitForSeconds) return Time.time >= m_fWakeTime;
            if (y is Coroutine) return ((Coroutine)y).m_bDone;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_bAwoken;
        internal bool m_bStarted;
        internal readonly List<Coroutine> m_listCoroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> m_listInvokes = new List<Engine.Invocation>();


        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)Engine.Invoke(this, methodName, value), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string name)
        {
            if (gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return new Coroutine { m_bDone = true };
            }
            var co = new Coroutine { m_kOwner = this, m_kRoutine = routine, m_stName = name };
            m_listCoroutines.Add(co);
            Engine.ms_setTicking.Add(this);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_listCoroutines) if (co.m_stName == methodName) co.m_bDone = true;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_listCoroutines) if (co.m_kRoutine == routine) co.m_bDone = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_bDone = true; }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_listCoroutines) co.m_bDone = true;
            m_listCoroutines.Clear();
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_listInvokes.Add(new Engine.Invocation { m_stMethod = methodName, m_fTime = Time.time + time, m_fRepeat = repeatRate });
            Engine.ms_setTicking.Add(this);
        }
        public void CancelInvoke() { m_listInvokes.Clear(); }
        public void CancelInvoke(string methodName) { m_listInvokes.RemoveAll(i => i.m_stMethod == methodName); }
        public bool IsInvoking() { return m_listInvokes.Count > 0; }
        public bool IsInvoking(string methodName) { return m_listInvokes.Exists(i => i.m_stMethod == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
