// Stand-in for Caliburn.Micro 1.x messaging, written from this project's calls: IHandle<T> with a synchronous
// Handle(T), EventAggregator (Subscribe, Unsubscribe, Publish(message, marshal)), Execute.OnUIThread and
// AssemblySource.Instance. No WPF type is used here, so code that publishes events runs under Mono.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    public interface IHandle
    {
    }

    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    /// <summary>
    /// Hands each published message to every subscriber that handles its type. Subscribers are
    /// held weakly, so a subscriber nobody else holds is dropped.
    /// </summary>
    public class EventAggregator
    {
        private readonly List<WeakReference> subscribers = new List<WeakReference>();

        public virtual void Subscribe(object instance)
        {
            lock (subscribers)
            {
                if (subscribers.Exists(s => s.Target == instance)) return;
                subscribers.Add(new WeakReference(instance));
            }
        }

        public virtual void Unsubscribe(object instance)
        {
            lock (subscribers)
            {
                subscribers.RemoveAll(s => s.Target == instance);
            }
        }

        /// <summary>
        /// marshal runs the delivery, e.g. on the UI thread; each subscriber's Handle(T) is called
        /// for every IHandle&lt;T&gt; whose T the message is.
        /// </summary>
        public virtual void Publish(object message, Action<Action> marshal)
        {
            var targets = new List<object>();
            lock (subscribers)
            {
                subscribers.RemoveAll(s => !s.IsAlive);
                foreach (var s in subscribers)
                {
                    var target = s.Target;
                    if (target != null) targets.Add(target);
                }
            }

            marshal(() =>
            {
                foreach (var target in targets)
                {
                    foreach (var type in target.GetType().GetInterfaces())
                    {
                        if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(IHandle<>)) continue;
                        if (!type.GetGenericArguments()[0].IsInstanceOfType(message)) continue;
                        Invoke(type.GetMethod("Handle"), target, message);
                    }
                }
            });
        }

        /// <summary>
        /// Calls a method by reflection and lets its own exception out rather than the reflection
        /// wrapper.
        /// </summary>
        internal static object Invoke(MethodInfo method, object target, params object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    public static class Execute
    {
        // Set by the bootstrapper to run an action on the UI dispatcher's thread.
        internal static Action<Action> Dispatch;

        /// <summary>
        /// Runs the action on the UI thread and waits for it when a dispatcher has been set up;
        /// otherwise runs it at once.
        /// </summary>
        public static void OnUIThread(this Action action)
        {
            if (Dispatch != null) Dispatch(action);
            else action();
        }
    }

    public static class AssemblySource
    {
        /// <summary>
        /// The assemblies searched for views.
        /// </summary>
        public static readonly IList<Assembly> Instance = new List<Assembly>();
    }
}
