// Part of the stand-in for the Unity engine: UnityEvent with inspector-style (persistent) listeners, and the EventSystems types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class Call
        {
            public Object target;
            public string method;
            public object[] args;
        }

        readonly List<Call> calls = new List<Call>();
        internal readonly List<Delegate> listeners = new List<Delegate>();

        // What the inspector wires: a method of target called by name, with args (static) or with the event's argument.
        public void AddPersistentListener(Object target, string method, params object[] args) =>
            calls.Add(new Call { target = target, method = method, args = args ?? new object[0] });

        // A copy for Instantiate: persistent calls with target and arguments remapped, no runtime listeners.
        internal UnityEventBase Clone(Func<object, object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in calls)
                e.calls.Add(new Call { target = (Object)remap(c.target), method = c.method, args = c.args.Select(remap).ToArray() });
            return e;
        }

        internal void InvokePersistent(Type argType, object arg)
        {
            foreach (var c in calls.ToList())
            {
                if (c.target == null) continue;
                var methods = new List<MethodInfo>();
                for (var t = c.target.GetType(); t != null; t = t.BaseType)
                    methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == c.method));
                MethodInfo method;
                object[] args;
                if (c.args.Length > 0)
                {
                    method = methods.FirstOrDefault(m => Fits(m.GetParameters(), c.args));
                    args = c.args;
                }
                else
                {
                    // With no stored arguments, the first pick is a one-parameter method of
                    // exactly the event type, then one taking a base type, then a parameterless
                    // one. Unity calls the method and argument mode stored with the listener
                    // instead.
                    method = methods.FirstOrDefault(m => argType != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == argType)
                        ?? methods.FirstOrDefault(m => argType != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType))
                        ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                    args = method?.GetParameters().Length == 1 ? new[] { arg } : null;
                }
                if (method == null)
                {
                    Engine.Print("error: no method " + c.target.GetType().Name + "." + c.method + " fits the listener");
                    continue;
                }
                try { method.Invoke(c.target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Runtime listeners can only be added. This stub has no RemoveListener or
        /// RemoveAllListeners, which Unity's UnityEvent provides.
        /// </summary>
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(null, null);
            foreach (UnityAction a in listeners.ToList()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(typeof(T0), arg0);
            foreach (UnityAction<T0> a in listeners.ToList()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary>
    /// Only five of Unity's members exist, in another order, so PointerDown is 0 here but 2 in
    /// Unity.
    /// </summary>
    public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Drag, EndDrag }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();
    }
}
