// Stand-in for Unity's UnityEngine.Events: events running the calls wired in data files, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Only the zero- and one-argument forms exist here, while Unity also has UnityAction and
    /// UnityEvent with two, three and four arguments.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        public class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] arguments;
            public Action<object[]> call;
        }

        /// <summary>
        /// Public here so the loader can fill it, while Unity keeps persistent calls private and
        /// sets them in the Inspector or through the editor-only UnityEventTools.
        /// </summary>
        public readonly List<PersistentCall> PersistentCalls = new List<PersistentCall>();

        public void AddPersistentCall(Action<object[]> call)
        {
            PersistentCalls.Add(new PersistentCall { call = call });
        }

        public void AddPersistentCall(Object target, MethodInfo method, object[] arguments)
        {
            PersistentCalls.Add(new PersistentCall { target = target, method = method, arguments = arguments });
        }

        public abstract void RemoveAllListeners();

        protected void InvokePersistentCalls(object[] args)
        {
            foreach (var pc in PersistentCalls.ToArray())
            {
                if (pc.call != null)
                {
                    pc.call(args);
                    continue;
                }
                if (pc.target == null)
                {
                    continue;
                }
                var parameters = pc.method.GetParameters();
                object[] callArgs = pc.arguments ?? (parameters.Length == 0 ? null : args[..parameters.Length]);
                try
                {
                    pc.method.Invoke(pc.target, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistentCalls(new object[0]);
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(new object[] { arg0 });
            foreach (var listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
