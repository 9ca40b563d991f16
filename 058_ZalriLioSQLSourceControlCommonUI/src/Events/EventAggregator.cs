/*
 * Routes messages to listeners by message type. Each type T has its own static listener list and
 * lock in Inner<T>, so every EventAggregator instance in the process shares those lists.
 * AddListener finds a listener's IListener<X> interfaces and uses reflection to register it once
 * per X. SendMessage takes a snapshot of T's list and delivers to each listener, marshalling to
 * its thread when needed. Dispose clears the lists for every type this instance registered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Events;

namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    internal class EventAggregator : SinglyDisposable, IEventAggregator
    {
        /// <summary>
        /// A separate closed type exists for each message type, so its static fields form a
        /// separate registry per T; Inner&lt;RefreshChangeSetEvent&gt; and
        /// Inner&lt;StartCommitEvent&gt; never share listeners.
        /// </summary>
        private static class Inner<T>
        {
            private static readonly object s_ListenersLock = new object();
            private static readonly List<IListener<T>> s_Listeners = new List<IListener<T>>();

            internal static void SendMessage(T message, IBackgroundErrorReporter errorReporter)
            {
                // Works on a copy taken under the lock, so listeners that add or remove themselves
                // during delivery do not change the list being iterated.
                var listeners = GetListenersSafe();
                if (listeners.Count == 0)
                {
                    s_Logger.Info("No registered listeners for message {0}", message);
                }
                foreach (var listener in listeners)
                {
                    // DatabaseContextChangedEvent is delivered 400 ms later on a continuation, one
                    // per listener, so Finished is logged before those deliveries run.
                    if (message is DatabaseContextChangedEvent)
                        Task.Delay(400).ContinueWith(_ => SendMessage(listener, message, errorReporter));
                    else
                        SendMessage(listener, message, errorReporter);
                }
                s_Logger.Debug("Finished sending message {0} to all listeners", message);
            }

            private static void SendMessage(IListener<T> listener, T message, IBackgroundErrorReporter errorReporter)
            {
                // Anything that escapes delivery is logged rather than thrown, so the loop still
                // reaches the remaining listeners.
                try
                {
                    s_Logger.Debug("Sending message {0} to listener {1}", message, listener);
                    InvokeOnCorrectThread(listener, () => listener.OnNext(message), errorReporter);
                }
                catch (Exception e)
                {
                    s_Logger.Error(e, "An exception occurred whilst processing message {0} in listener {1}", message,
                        listener);
                }
            }

            private static void InvokeOnCorrectThread(IListener<T> listener, MethodInvoker target,
                IBackgroundErrorReporter errorReporter)
            {
                Action invokeAction = () => errorReporter.Do(() => target.Invoke());

                var synchronizeInvoke = listener as ISynchronizeInvoke;
                // An ISynchronizeInvoke listener that reports InvokeRequired is reached on its own
                // thread through BeginInvoke, and the sender does not wait. Otherwise the listener
                // runs inline on the sending thread.
                if (synchronizeInvoke != null && synchronizeInvoke.InvokeRequired)
                {
                    synchronizeInvoke.BeginInvoke(invokeAction, new object[0]);
                }
                else
                {
                    invokeAction();
                }
            }

            private static List<IListener<T>> GetListenersSafe()
            {
                List<IListener<T>> listeners;
                lock (s_ListenersLock)
                {
                    listeners = new List<IListener<T>>(s_Listeners);
                }
                return listeners;
            }

            internal static void AddListener(IListener<T> listener)
            {
                s_Logger.Info("Registering listener {0} for message {1}", listener, typeof(T));
                lock (s_ListenersLock)
                {
                    // List.Add keeps duplicates, so a listener registered twice gets each message
                    // twice, and one RemoveListener call removes only one entry.
                    s_Listeners.Add(listener);
                    // If the listener type has a public event named Disposed, RemoveListener is
                    // hooked to it. The handler casts sender to IListener<T>, so it relies on that
                    // event passing the listener itself.
                    var ssmsEventAlertProvider = listener.GetType().GetEvent("Disposed");
                    if (ssmsEventAlertProvider != null)
                    {
                        ssmsEventAlertProvider.AddEventHandler(listener, new EventHandler(RemoveListener));
                    }
                }
            }

            private static void RemoveListener(object sender, EventArgs e) => RemoveListener((IListener<T>)sender);

            internal static void RemoveListener(IListener<T> listener)
            {
                lock (s_ListenersLock)
                {
                    s_Listeners.Remove(listener);
                }
            }

            internal static void RemoveAllListeners()
            {
                lock (s_ListenersLock)
                {
                    s_Listeners.Clear();
                }
            }
        }

        private readonly IBackgroundErrorReporter m_ErrorReporter;
        private readonly object m_ObservedTypesLock = new object();
        private readonly HashSet<Type> m_ObservedTypes = new HashSet<Type>();

        private static readonly ILogger s_Logger = LogManager.GetLogger<EventAggregator>();

        /// <summary>
        /// These are open generic methods, closed at run time with MakeGenericMethod because the
        /// message type is only known as a Type object.
        /// </summary>
        private static readonly MethodInfo s_AddListenerOpenMethod = GetAddListenerOpenMethod();
        private static readonly MethodInfo s_RemoveAllListenersOpenMethod = GetRemoveAllListenersOpenMethod();

        public EventAggregator(IBackgroundErrorReporter errorReporter)
        {
            m_ErrorReporter = errorReporter;
        }

        protected override void DisposeInner()
        {
            lock (m_ObservedTypesLock)
            {
                foreach (var eventType in m_ObservedTypes)
                {
                    // Clears the whole list for eventType, including listeners added through other
                    // EventAggregator instances, because the lists are static.
                    s_RemoveAllListenersOpenMethod.MakeGenericMethod(eventType).Invoke(this, new object[0]);
                }
            }
        }

        public void SendMessage<T>() where T : new() => SendMessage(new T());

        public void SendMessage<T>(T message)
        {
            CheckDisposed();
            Inner<T>.SendMessage(message, m_ErrorReporter);
        }

        public void AddListener(IRequireInitialization listener)
        {
            CheckDisposed();
            s_Logger.Info("Registering listener {0} for all the messages that it supports", listener);
            foreach (var @interface in listener.GetType().GetInterfaces())
            {
                // Only closed IListener<X> interfaces count: a listener implementing IListener<A>
                // and IListener<B> records both A and B and joins both lists.
                if (@interface.IsGenericType && @interface.GetGenericTypeDefinition() == typeof(IListener<>))
                {
                    var eventType = @interface.GetGenericArguments()[0];
                    lock (m_ObservedTypesLock)
                    {
                        m_ObservedTypes.Add(eventType);
                    }
                    s_AddListenerOpenMethod.MakeGenericMethod(eventType).Invoke(this, new[] { listener });
                }
            }
        }

        private void AddListener<T>(IListener<T> listener)
        {
            Inner<T>.AddListener(listener);
        }

        public void RemoveListener<T>(IListener<T> listener)
        {
            Inner<T>.RemoveListener(listener);
        }

        private void RemoveAllListeners<T>()
        {
            Inner<T>.RemoveAllListeners();
        }

        /// <summary>
        /// Picks the single non-public generic instance method whose one parameter is a closed
        /// IListener&lt;&gt;, which is AddListener&lt;T&gt;. Single throws unless exactly one
        /// method matches, so adding another such method would make type initialization fail.
        /// </summary>
        private static MethodInfo GetAddListenerOpenMethod() => typeof(EventAggregator).GetMethods(
                BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m => m.IsGenericMethod)
            .Where(m => m.GetParameters().Length == 1)
            .Where(m => m.GetParameters()[0].ParameterType.IsGenericType)
            .Where(
                m => m.GetParameters()[0].ParameterType.GetGenericTypeDefinition() == typeof(IListener<>))
            .Single();

        /// <summary>
        /// Matches by shape only: the single non-public generic instance method with no parameters,
        /// which is RemoveAllListeners&lt;T&gt;. A second method of that shape would break Single.
        /// </summary>
        private static MethodInfo GetRemoveAllListenersOpenMethod() => typeof(EventAggregator).GetMethods(
                BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m => m.IsGenericMethod)
            .Where(m => m.GetParameters().Length == 0)
            .Single();
    }
}
