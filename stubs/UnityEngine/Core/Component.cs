// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and coroutine types (no Unity here):
// the per-script lifecycle state the host's frame loop drives, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { m_GameObject.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>
        /// Switching it on an active object sends OnEnable/OnDisable to a MonoBehaviour.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !m_Destroyed && gameObject.activeInHierarchy)
                {
                    if (value)
                        mb.Activated();
                    else
                        mb.Deactivated(false);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Awake has run; OnEnable has run without OnDisable since; Start has run.</summary>
        internal bool m_Awoken, m_Live, m_Started;

        /// <summary>
        /// The object became active in the hierarchy or the script was enabled: Awake once, then
        /// OnEnable if the script is enabled.
        /// </summary>
        internal void Activated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.Send(this, "Awake");
            }
            if (m_Enabled && !m_Live && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_Live = true;
                Engine.Send(this, "OnEnable");
            }
        }

        internal void Deactivated(bool stopCoroutines)
        {
            if (stopCoroutines)
                Engine.StopCoroutines(this, null);
            if (m_Live)
            {
                m_Live = false;
                Engine.Send(this, "OnDisable");
            }
        }

        /// <summary>
        /// Runs the routine to its first yield now; it resumes in the frame's coroutine pass.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
                routine.m_Done = true;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);


        /// <summary>
        /// Calls the method named so after time seconds (game time).
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// A running routine: a stack of nested enumerators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        private readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
        private object m_Wait;
        private int m_WaitFrame;
        private float m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready =>
            !m_Done && Time.frameCount > m_WaitFrame && (m_Wait is Coroutine c ? c.m_Done : Time.time >= m_WaitUntil);

        internal void Step()
        {
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = y;
                m_WaitFrame = Time.frameCount;
                m_WaitUntil = y is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
                return;
            }
            m_Done = true;
        }
    }
}
