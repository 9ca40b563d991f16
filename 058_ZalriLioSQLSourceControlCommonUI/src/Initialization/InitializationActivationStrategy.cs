/*
 * Hooks into Ninject activation so that each activated IRequireInitialization object is registered
 * as a listener on the event aggregator. Controls are handed to a ControlChildCatcher built with
 * InitializeInner as its callback, and other objects go straight to InitializeInner.
 * InitializeInner records the object in a shared static set under a lock and adds it as a listener
 * only when AddIfNotExists returns true.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.Collections;
using Ninject.Activation;
using Ninject.Activation.Strategies;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    internal class InitializationActivationStrategy : ActivationStrategy
    {
        private static readonly ControlChildCatcher<IRequireInitialization> s_Catcher;
        private static readonly object s_InitializedLock;
        private static readonly WeakSet<IRequireInitialization> s_Initialized;

        public override void Activate(IContext context, InstanceReference reference)
        {
            // Called for every activated instance; only instances implementing
            // IRequireInitialization are processed.
            reference.IfInstanceIs<IRequireInitialization>(Initialize);
        }

        internal static void Initialize(IRequireInitialization obj)
        {
            var control = obj as Control;
            if (control != null)
            {
                s_Catcher.CatchAll(control);
            }
            else
            {
                InitializeInner(obj);
            }
        }

        internal static IEventAggregator EventAggregator
        {
            get
            {
                // Resolved from the service locator on each access rather than cached.
                return NinjectExtensions.ServiceLocator.Get<IEventAggregator>();
            }
        }

        private static void InitializeInner(IRequireInitialization obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            bool wasInitialized;
            // The lock makes the check-and-add on the shared set atomic across threads; the
            // listener registration happens outside it.
            lock (s_InitializedLock)
            {
                wasInitialized = s_Initialized.AddIfNotExists(obj);
            }

            if (wasInitialized)
                EventAggregator.AddListener(obj);
        }

        static InitializationActivationStrategy()
        {
            s_Catcher = new ControlChildCatcher<IRequireInitialization>(InitializeInner);
            s_InitializedLock = new object();
            s_Initialized = new WeakSet<IRequireInitialization>();
        }
    }
}
