using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation
{
    /// <summary>Receives every message of type T sent through the event aggregator.</summary>
    public interface IListener<in T>
    {
        void OnNext(T message);
    }

    public interface IEventAggregator
    {
        /// <summary>Sends a newly created T.</summary>
        void SendMessage<T>() where T : new();

        void SendMessage<T>(T message);

        /// <summary>Registers the listener for every IListener&lt;T&gt; it implements.</summary>
        void AddListener(object listener);

        void AddListener<T>(IListener<T> listener);

        void RemoveListener(object listener);
    }

    /// <summary>
    /// Delivers each message to the listeners registered for its type, in the order they were
    /// registered. Listeners that are controls get the call on their own UI thread.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly object m_Lock = new object();
        private readonly Dictionary<Type, List<object>> m_Listeners = new Dictionary<Type, List<object>>();

        public void SendMessage<T>() where T : new()
        {
            SendMessage(new T());
        }

        public void SendMessage<T>(T message)
        {
            List<object> listeners;
            lock (m_Lock)
            {
                if (!m_Listeners.TryGetValue(typeof(T), out listeners))
                    return;
                listeners = listeners.ToList();
            }
            foreach (IListener<T> listener in listeners)
            {
                var synchronizeInvoke = listener as ISynchronizeInvoke;
                if (synchronizeInvoke != null && synchronizeInvoke.InvokeRequired)
                    synchronizeInvoke.Invoke(new Action<T>(listener.OnNext), new object[] { message });
                else
                    listener.OnNext(message);
            }
        }

        public void AddListener(object listener)
        {
            foreach (var messageType in MessageTypesOf(listener))
                Add(messageType, listener);
        }

        public void AddListener<T>(IListener<T> listener)
        {
            Add(typeof(T), listener);
        }

        public void RemoveListener(object listener)
        {
            lock (m_Lock)
            {
                foreach (var list in m_Listeners.Values)
                    list.Remove(listener);
            }
        }

        private void Add(Type messageType, object listener)
        {
            lock (m_Lock)
            {
                List<object> list;
                if (!m_Listeners.TryGetValue(messageType, out list))
                    m_Listeners[messageType] = list = new List<object>();
                if (!list.Contains(listener))
                    list.Add(listener);
            }
        }

        internal static IEnumerable<Type> MessageTypesOf(object listener)
        {
            return listener.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IListener<>))
                .Select(i => i.GetGenericArguments()[0]);
        }
    }
}
