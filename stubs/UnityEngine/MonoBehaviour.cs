// Stand-in for UnityEngine.MonoBehaviour: messages found by name (Awake, OnEnable, Start, Update, ...), coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStub;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return Host.Run(new Coroutine(this, routine));
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Messages.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine is not null) routine.done = true; }
        public void StopAllCoroutines() => Host.StopCoroutines(this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.Invocations.Add(new Invocation(this, methodName, Time.now + time, repeatRate));
        public void CancelInvoke() => Host.Invocations.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => Host.Invocations.RemoveAll(i => i.target == this && i.method == methodName);

        // Brings Awake/OnEnable/OnDisable up to date with the object's activity and this component's enabled flag.
        internal void Sync()
        {
            if (destroyed || gameObject.asset) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
                if (destroyed) return;
                active = gameObject.activeInHierarchy;
            }
            if (!active) Host.StopCoroutines(this);
            bool on = active && enabled;
            if (on == onEnableCalled) return;
            onEnableCalled = on;
            Messages.Call(this, on ? "OnEnable" : "OnDisable");
        }
    }

    // Stand-in for UnityEngine.StateMachineBehaviour (scripts on Animator states).
    public abstract class StateMachineBehaviour : Object
    {
        /// <summary>
        /// Only OnStateEnter is declared here; Unity's StateMachineBehaviour also has
        /// OnStateUpdate, OnStateExit and further callbacks, and derives from ScriptableObject
        /// rather than straight from Object.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    sealed class Invocation
    {
        internal readonly MonoBehaviour target;
        internal readonly string method;
        internal readonly float rate;
        internal double due;
        internal Invocation(MonoBehaviour target, string method, double due, float rate) { this.target = target; this.method = method; this.due = due; this.rate = rate; }
    }

    // Unity's messages: methods found by name on the script type and its bases, any accessibility.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out var method)) return method;
            for (var t = type; method is null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return Cache[(type, name)] = method;
        }

        // Calls the message; an exception is logged, as Unity does, and the frame goes on.
        internal static object Call(MonoBehaviour target, string name, object arg = null)
        {
            var method = Find(target.GetType(), name);
            if (method is null) return null;
            try { return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
