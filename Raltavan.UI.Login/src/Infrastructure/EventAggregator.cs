namespace Raltavan.UI.Login.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Marks a subscriber; the messages it takes are named by the IHandle&lt;TMessage&gt; it implements.
    /// </summary>
    public interface IHandle
    {
    }

    /// <summary>
    /// Hands each published message to every subscriber implementing IHandle&lt;TMessage&gt; for a
    /// TMessage the message is. Subscribers are held until unsubscribed.
    /// </summary>
    public class EventAggregator
    {
        private readonly List<IHandle> m_Subscribers = new List<IHandle>();

        public void Subscribe(object instance)
        {
            lock (m_Subscribers)
                if (instance is IHandle subscriber && !m_Subscribers.Contains(subscriber))
                    m_Subscribers.Add(subscriber);
        }

        public void Unsubscribe(object instance)
        {
            lock (m_Subscribers)
                m_Subscribers.Remove(instance as IHandle);
        }

        /// <summary>
        /// Delivers on the calling thread.
        /// </summary>
        public void Publish(object message)
        {
            Publish(message, action => action());
        }

        /// <summary>
        /// The delivery to all subscribers runs as one action handed to marshal.
        /// </summary>
        public void Publish(object message, Action<Action> marshal)
        {
            IHandle[] subscribers;
            lock (m_Subscribers)
                subscribers = m_Subscribers.ToArray();

            marshal(() =>
            {
                foreach (var subscriber in subscribers)
                    foreach (var handle in subscriber.GetType().GetInterfaces()
                        .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IHandle<>)
                                    && x.GetGenericArguments()[0].IsInstanceOfType(message)))
                        handle.GetMethod("Handle").Invoke(subscriber, new[] { message });
            });
        }
    }
}
