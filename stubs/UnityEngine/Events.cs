// Stand-in for the Unity engine's UnityEvent and UnityAction. Listeners added to a prefab are
// its persistent calls: Instantiate re-targets them to the copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();

        /// <summary>
        /// Clears every listener, prefab calls included; Unity's RemoveAllListeners removes only
        /// the listeners added from script and keeps the persistent ones.
        /// </summary>
        public void RemoveAllListeners() => calls.Clear();
        protected void Add(Delegate call) => calls.Add(call);
        protected void Remove(Delegate call) => calls.Remove(call);

        protected void InvokeCalls(params object[] args)
        {
            foreach (var call in calls.ToList())
            {
                if (call is UnityAction action) action();
                else
                {
                    try { call.DynamicInvoke(args); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            }
        }

        internal UnityEventBase CopyWith(Func<object, object> retarget)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.calls = calls.Select(c => c.Target is Object target
                ? Delegate.CreateDelegate(c.GetType(), retarget(target), c.Method)
                : c).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => InvokeCalls();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        /// <summary>The editor's call of a method without the event's argument.</summary>
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => InvokeCalls(arg0);
    }
}
