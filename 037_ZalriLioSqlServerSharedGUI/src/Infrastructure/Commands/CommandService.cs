/*
 * Keeps one command object per Command value and lets callers look them up, broadcast a UI status,
 * and run or observe each command. The constructor fills the table from the enum, skipping None;
 * each command starts disabled and visible and is named after its enum member. Each BasicCommand
 * keeps its state in volatile fields and guards its event lists with one lock. When the caller is
 * off the UI thread, it raises events and runs executers through the shared IUIThreadInvoker. Its
 * Enabled combines the stored flag with a mask of UI statuses that force the command off.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands
{
    internal class CommandService : ICommandService
    {
        private readonly IUIThreadInvoker m_SynchronizeInvoke;
        private readonly IDictionary<Command, BasicCommand> m_Commands = new Dictionary<Command, BasicCommand>();

        public CommandService(IUIThreadInvoker synchronizeInvoke)
        {
            m_SynchronizeInvoke = synchronizeInvoke;
            // Every non-None enum value gets an entry, so adding a Command member adds a command
            // with no further registration.
            foreach (Command requiredCommand in Enum.GetValues(typeof(Command)))
            {
                if (requiredCommand != Command.None)
                {
                    m_Commands[requiredCommand] = new BasicCommand(m_SynchronizeInvoke, requiredCommand, false, true,
                                                                   Enum.GetName(typeof(Command), requiredCommand));
                }
            }
        }

        #region ICommandService Members

        /// <summary>
        /// Returns null instead of throwing for None or any key missing from the table.
        /// </summary>
        public ICommand this[Command key] => m_Commands.ContainsKey(key) ? m_Commands[key] : null;

        /// <summary>
        /// Every command receives the new status, and each one decides for itself whether its
        /// Enabled changed.
        /// </summary>
        public void UpdateUIStatus(UIStatus newStatus)
        {
            foreach (BasicCommand command in m_Commands.Values)
            {
                command.UpdateUIStatus(newStatus);
            }
        }

        #endregion

        private class BasicCommand : ICommand
        {
            /// <summary>
            /// One lock covers all four event lists. Add and remove take it, and raisers copy the
            /// delegate under it and call the copy after releasing it, so handlers run without the
            /// lock held.
            /// </summary>
            private readonly object m_EventLock = new object();
            private readonly IUIThreadInvoker m_SynchronizeInvoke;
            /// <summary>
            /// Volatile so that a status or mask written on one thread is seen by Enabled reads on
            /// another.
            /// </summary>
            private volatile UIStatus m_CurrentStatus;
            private volatile UIStatus m_DisabledUpdateUIStatuses;
            private volatile bool m_Enabled;
            private EventHandler m_EnabledChanged;
            private MethodInvoker m_Executer;
            private volatile string m_Name;
            private EventHandler m_NameChanged;
            private volatile bool m_Visible;
            private EventHandler m_VisibleChanged;

            public BasicCommand(IUIThreadInvoker synchronizeInvoke, Command command, bool enabled, bool visible,
                                string name)
            {
                m_SynchronizeInvoke = synchronizeInvoke;
                Command = command;
                m_Enabled = enabled;
                m_Visible = visible;
                m_Name = name;
            }

            #region ICommand Members

            public event MethodInvoker Executer
            {
                add
                {
                    lock (m_EventLock)
                    {
                        m_Executer += value;
                    }
                }
                remove
                {
                    lock (m_EventLock)
                    {
                        m_Executer -= value;
                    }
                }
            }

            public event EventHandler VisibleChanged
            {
                add
                {
                    lock (m_EventLock)
                    {
                        m_VisibleChanged += value;
                    }
                }
                remove
                {
                    lock (m_EventLock)
                    {
                        m_VisibleChanged -= value;
                    }
                }
            }

            public event EventHandler EnabledChanged
            {
                add
                {
                    lock (m_EventLock)
                    {
                        m_EnabledChanged += value;
                    }
                }
                remove
                {
                    lock (m_EventLock)
                    {
                        m_EnabledChanged -= value;
                    }
                }
            }

            public event EventHandler NameChanged
            {
                add
                {
                    lock (m_EventLock)
                    {
                        m_NameChanged += value;
                    }
                }
                remove
                {
                    lock (m_EventLock)
                    {
                        m_NameChanged -= value;
                    }
                }
            }

            public Command Command { get; }
            /// <summary>
            /// Defaults to false. Until it is set, Name changes raise no NameChanged, and bound
            /// items keep their own text.
            /// </summary>
            public bool UpdateControlText { get; set; }

            public UIStatus DisabledUIStatuses
            {
                get { return m_DisabledUpdateUIStatuses; }
                set
                {
                    // A new mask can flip Enabled, so all three change events are raised.
                    // NameChanged still fires only with UpdateControlText.
                    m_DisabledUpdateUIStatuses = value;
                    OnEnabledChanged(EventArgs.Empty);
                    OnVisibleChanged(EventArgs.Empty);
                    OnNameChanged(EventArgs.Empty);
                }
            }

            public bool Enabled
            {
                // Any status flag shared with the mask forces false, whatever m_Enabled holds.
                // Example with flags 2 and 4 in the mask: a current status of 4 gives 4 & 6 = 4,
                // so Enabled is false; a current status of 1 gives 0, so the stored flag is
                // returned.
                get { return (m_CurrentStatus & m_DisabledUpdateUIStatuses) != 0 ? false : m_Enabled; }
                set
                {
                    m_Enabled = value;
                    // Raised even when the value did not change; the same holds for Visible and
                    // Name.
                    OnEnabledChanged(EventArgs.Empty);
                }
            }

            public bool Visible
            {
                get { return m_Visible; }
                set
                {
                    m_Visible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }

            public string Name
            {
                get { return m_Name; }
                set
                {
                    m_Name = value;
                    OnNameChanged(EventArgs.Empty);
                }
            }

            #endregion

            /// <summary>
            /// Runs the executer list copied under the lock. With no subscribers the call does
            /// nothing. Off the UI thread, the handlers are handed to the invoker instead of being
            /// called here.
            /// </summary>
            public void Execute(object sender, EventArgs ea)
            {
                MethodInvoker execute;
                lock (m_EventLock)
                {
                    execute = m_Executer;
                }
                if (execute != null)
                {
                    if (m_SynchronizeInvoke != null && m_SynchronizeInvoke.InvokeRequired)
                    {
                        m_SynchronizeInvoke.Invoke(execute);
                    }
                    else
                    {
                        execute();
                    }
                }
            }

            /// <summary>
            /// Only the masked part of the status matters. Example with mask 6: going from 1 to 9
            /// masks to 0 both times, so no event is raised; going from 1 to 3 masks from 0 to 2,
            /// so EnabledChanged is raised. Visible and Name do not depend on status.
            /// </summary>
            public void UpdateUIStatus(UIStatus newStatus)
            {
                bool hasChanged = ((newStatus & m_DisabledUpdateUIStatuses) !=
                                   ((m_CurrentStatus & m_DisabledUpdateUIStatuses)));
                m_CurrentStatus = newStatus;
                if (hasChanged)
                {
                    OnEnabledChanged(EventArgs.Empty);
                }
            }

            private void OnVisibleChanged(EventArgs ea)
            {
                EventHandler onVisibleChanged;
                lock (m_EventLock)
                {
                    onVisibleChanged = m_VisibleChanged;
                }
                if (onVisibleChanged != null)
                {
                    // m_SynchronizeInvoke may be null; handlers then run on the calling thread.
                    if (m_SynchronizeInvoke != null && m_SynchronizeInvoke.InvokeRequired)
                    {
                        m_SynchronizeInvoke.Invoke(onVisibleChanged, new object[] { this, ea });
                    }
                    else
                    {
                        onVisibleChanged(this, ea);
                    }
                }
            }

            private void OnEnabledChanged(EventArgs ea)
            {
                EventHandler onEnabledChanged;
                lock (m_EventLock)
                {
                    onEnabledChanged = m_EnabledChanged;
                }
                if (onEnabledChanged != null)
                {
                    if (m_SynchronizeInvoke != null && m_SynchronizeInvoke.InvokeRequired)
                    {
                        m_SynchronizeInvoke.Invoke(onEnabledChanged, new object[] { this, ea });
                    }
                    else
                    {
                        onEnabledChanged(this, ea);
                    }
                }
            }

            private void OnNameChanged(EventArgs ea)
            {
                // The check is made at the source, so a command without UpdateControlText notifies
                // nobody of a name change.
                if (UpdateControlText)
                {
                    EventHandler onNameChanged;
                    lock (m_EventLock)
                    {
                        onNameChanged = m_NameChanged;
                    }
                    if (onNameChanged != null)
                    {
                        if (m_SynchronizeInvoke != null && m_SynchronizeInvoke.InvokeRequired)
                        {
                            m_SynchronizeInvoke.Invoke(onNameChanged, new object[] { this, ea });
                        }
                        else
                        {
                            onNameChanged(this, ea);
                        }
                    }
                }
            }
        }
    }
}
