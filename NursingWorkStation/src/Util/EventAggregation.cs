using System;
using System.Windows;
using Caliburn.Micro;
using EventAggregator = Caliburn.Micro.EventAggregator;

namespace NursingWorkStation.Util
{
    public static class EventAggregation
    {
        public static readonly EventAggregator EventAggregator = new EventAggregator();

        public static Action<Action> OnUIAsync =
            action =>
            {
                //
                // Added check because this was allowed to run on a thread which did not have
                // access to the Dispatcher (which is only created for the GUI) and the
                // app crashed as a result
                //
                if (Application.Current != null && Application.Current.Dispatcher != null)
                {
                    if (Application.Current.Dispatcher.CheckAccess())
                        action();
                    else
                        Application.Current.Dispatcher.BeginInvoke(action);
                }
            };

        public static void Publish(object message)
        {
            EventAggregator.Publish(message, Execute.OnUIThread);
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
