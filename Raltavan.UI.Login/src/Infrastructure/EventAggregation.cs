/*
 * Wraps one shared EventAggregator behind static publish and subscribe calls, so every caller uses
 * the same instance; PublishAsyncToUI passes OnUIAsync so delivery can be moved onto the WPF UI
 * thread.
 */
namespace Raltavan.UI.Login.Infrastructure
{
    using System;

    public static class EventAggregation
    {
        public static readonly EventAggregator EventAggregator = new EventAggregator();

        /// <summary>
        /// Runs the action at once when already on the application dispatcher's thread, otherwise
        /// queues it with BeginInvoke; with no current Application or dispatcher the action is not
        /// run.
        /// </summary>
        public static Action<Action> OnUIAsync = action =>
        {
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.Dispatcher != null)
                if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                    action();
                else
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
        };

        public static void Publish(object message)
        {
            EventAggregator.Publish(message);
        }

        public static void PublishAsyncToUI(object message)
        {
            EventAggregator.Publish(message, OnUIAsync);
        }

        public static void Subscribe(object instance)
        {
            EventAggregator.Subscribe(instance);
        }

        public static void Unsubscribe(object instance)
        {
            EventAggregator.Unsubscribe(instance);
        }
    }
}
