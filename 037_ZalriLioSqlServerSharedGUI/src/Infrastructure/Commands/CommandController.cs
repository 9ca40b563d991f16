/*
 * Binds WinForms controls, tool strip items and DevExpress bar items to commands and keeps each
 * item mirroring its command. Three ControlToCommandType maps hold item-to-command and
 * command-to-items lookups; binding an item hooks the command's change events in the map and the
 * item's click and change events in the controller. Command changes reach the items through
 * per-item map events and lambdas that write Visible, Enabled and Text or Caption, clicks go to
 * ICommand.Execute, and direct item edits are reverted. The shared m_ChangingProperties flag stops
 * the controller's own writes from triggering those reverts, and EndInit replays all bound command
 * states after designer setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;

namespace ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands
{
    /// <summary>
    /// The designer pairs each ProvideProperty name with a GetX/SetX method pair below, so renaming
    /// a property here means renaming both of its methods too.
    /// </summary>
    [ProvideProperty("MenuCommand", typeof (ToolStripItem))]
    [ProvideProperty("Command", typeof (Control))]
    [ProvideProperty("BarItemCommand", typeof (BarItem))]
    internal class CommandController
        : Component
        , IExtenderProvider
        , ISupportInitialize
    {
        /// <summary>
        /// Set while the controller itself writes an item property. The item change handlers return
        /// early while it is set, so pushing command state onto an item is not mistaken for an
        /// outside edit and handled a second time.
        /// </summary>
        bool m_ChangingProperties;

        /// <summary>
        /// One map per item kind, because each kind exposes visibility, enablement, label and
        /// clicks through different members.
        /// </summary>
        private readonly ControlToCommandType<BarItem> m_BarItems;
        private readonly ControlToCommandType<Control> m_Controls;
        private readonly ControlToCommandType<ToolStripItem> m_ToolStripItems;

        public CommandController()
        {
            // ObjectFactory must be able to supply the ICommandService that the map constructor
            // requires.
            m_Controls = ObjectFactory.Get<ControlToCommandType<Control>>();
            m_ToolStripItems = ObjectFactory.Get<ControlToCommandType<ToolStripItem>>();
            m_BarItems = ObjectFactory.Get<ControlToCommandType<BarItem>>();

            // Register and unregister attach and detach the controller's click and change handlers
            // on each bound item. The other three events push command state onto the item named in
            // the event args.
            m_Controls.RegisterControl += RegisterControl;
            m_Controls.UnRegisterControl += UnRegisterControl;
            // Each push sets m_ChangingProperties around its write, so Control_VisibleChanged and
            // its siblings ignore the item event that the write causes.
            m_Controls.VisibleChanged += (sender, e) =>
                                                 {
                                                     m_ChangingProperties = true;
                                                     e.Control.Visible = e.Command.Visible;
                                                     m_ChangingProperties = false;
                                                 };
            m_Controls.EnabledChanged += (sender, e) =>
                                                  {
                                                      m_ChangingProperties = true;
                                                      e.Control.Enabled = e.Command.Enabled;
                                                      m_ChangingProperties = false;
                                                  };
            // Text follows the command name only when the command has UpdateControlText set;
            // otherwise the item keeps its own text.
            m_Controls.NameChanged += (sender, e) =>
                                               {
                                                   if (e.Command.UpdateControlText)
                                                   {
                                                       m_ChangingProperties = true;
                                                       e.Control.Text = e.Command.Name;
                                                       m_ChangingProperties = false;
                                                   }
                                               };

            m_ToolStripItems.RegisterControl += RegisterToolStripItem;
            m_ToolStripItems.UnRegisterControl += UnRegisterToolStripItem;
            m_ToolStripItems.VisibleChanged += (sender, e) =>
                                                        {
                                                            m_ChangingProperties = true;
                                                            e.Control.Visible = e.Command.Visible;
                                                            m_ChangingProperties = false;
                                                        };
            m_ToolStripItems.EnabledChanged += (sender, e) =>
                                                         {
                                                             m_ChangingProperties = true;
                                                             e.Control.Enabled = e.Command.Enabled;
                                                             m_ChangingProperties = false;
                                                         };
            m_ToolStripItems.NameChanged += (sender, e) =>
                                                      {
                                                          if (e.Command.UpdateControlText)
                                                          {
                                                              m_ChangingProperties = true;
                                                              e.Control.Text = e.Command.Name;
                                                              m_ChangingProperties = false;
                                                          }
                                                      };

            // Bar items are hooked only for clicks. Unlike controls and tool strip items, a direct
            // change to a bar item's Enabled, Visibility or Caption is therefore not set back to
            // the command's state.
            m_BarItems.RegisterControl += RegisterBarItem;
            m_BarItems.UnRegisterControl += UnRegisterBarItem;
            m_BarItems.VisibleChanged += (sender, e) =>
                                                  {
                                                      m_ChangingProperties = true;
                                                      // BarItem has no Visible flag, so true maps to
                                                      // Always and false to Never.
                                                      e.Control.Visibility = e.Command.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
                                                      m_ChangingProperties = false;
                                                  };
            m_BarItems.EnabledChanged += (sender, e) =>
                                                   {
                                                       m_ChangingProperties = true;
                                                       e.Control.Enabled = e.Command.Enabled;
                                                       m_ChangingProperties = false;
                                                   };
            m_BarItems.NameChanged += (sender, e) =>
                                                {
                                                    if (e.Command.UpdateControlText)
                                                    {
                                                        m_ChangingProperties = true;
                                                        // Bar items show their label through Caption rather
                                                        // than Text.
                                                        e.Control.Caption = e.Command.Name;
                                                        m_ChangingProperties = false;
                                                    }
                                                };
        }

        #region IExtenderProvider Members

        /// <summary>
        /// The designer asks this for each component, and the three command properties appear only
        /// on Control, ToolStripItem or BarItem instances.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            return extendee is Control || extendee is ToolStripItem || extendee is BarItem;
        }

        #endregion

        #region ISupportInitialize Members

        public void BeginInit()
        {
        }

        /// <summary>
        /// Designer code sets all command properties between BeginInit and EndInit. Afterwards each
        /// map replays enabled, name and visible state for every bound command. This also reaches
        /// items whose registration ran before they joined their command's item list.
        /// </summary>
        public void EndInit()
        {
            m_Controls.CheckCommandStatuses();
            m_ToolStripItems.CheckCommandStatuses();
            m_BarItems.CheckCommandStatuses();
        }

        #endregion

        /// <summary>
        /// None is also what GetBarItemCommand returns for an unbound item, so the designer
        /// serializes only items that actually have a command.
        /// </summary>
        [DefaultValue(typeof (Command), "None")]
        public void SetBarItemCommand(BarItem bi, Command value)
        {
            m_BarItems.SetCommandName(bi, value);
        }

        [DefaultValue(typeof (Command), "None")]
        public Command GetBarItemCommand(BarItem bi)
        {
            return m_BarItems.GetCommandName(bi);
        }

        /// <summary>
        /// Backs the MenuCommand property for tool strip items; setting None unbinds the item.
        /// </summary>
        [DefaultValue(typeof (Command), "None")]
        public void SetMenuCommand(ToolStripItem tsi, Command value)
        {
            m_ToolStripItems.SetCommandName(tsi, value);
        }

        [DefaultValue(typeof (Command), "None")]
        public Command GetMenuCommand(ToolStripItem tsi)
        {
            return m_ToolStripItems.GetCommandName(tsi);
        }

        /// <summary>
        /// Backs the Command property for controls; setting None unbinds the control.
        /// </summary>
        [DefaultValue(typeof (Command), "None")]
        public void SetCommand(Control control, Command value)
        {
            m_Controls.SetCommandName(control, value);
        }

        [DefaultValue(typeof (Command), "None")]
        public Command GetCommand(Control control)
        {
            return m_Controls.GetCommandName(control);
        }

        /// <summary>
        /// Unhooks the click and change handlers from every bound control, menu item and bar item.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Besides the item hooks, each map's Dispose also removes the map's own handlers from
            // the change events of every bound command.
            if (disposing)
            {
                m_Controls.Dispose();
                m_ToolStripItems.Dispose();
                m_BarItems.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls and tool strip items get the same four hooks. Click runs the command, and the
        /// three change hooks set the item back to the command's state.
        /// </summary>
        private void RegisterControl(object sender, ControlEventArgs<Control> e)
        {
            e.Control.Click += Control_Click;
            e.Control.VisibleChanged += Control_VisibleChanged;
            e.Control.EnabledChanged += Control_EnabledChanged;
            e.Control.TextChanged += Control_TextChanged;
        }

        private void UnRegisterControl(object sender, ControlEventArgs<Control> e)
        {
            e.Control.Click -= Control_Click;
            e.Control.VisibleChanged -= Control_VisibleChanged;
            e.Control.EnabledChanged -= Control_EnabledChanged;
            e.Control.TextChanged -= Control_TextChanged;
        }

        private void RegisterToolStripItem(object sender, ControlEventArgs<ToolStripItem> e)
        {
            e.Control.Click += Control_Click;
            e.Control.VisibleChanged += Control_VisibleChanged;
            e.Control.EnabledChanged += Control_EnabledChanged;
            e.Control.TextChanged += Control_TextChanged;
        }

        private void UnRegisterToolStripItem(object sender, ControlEventArgs<ToolStripItem> e)
        {
            e.Control.Click -= Control_Click;
            e.Control.VisibleChanged -= Control_VisibleChanged;
            e.Control.EnabledChanged -= Control_EnabledChanged;
            e.Control.TextChanged -= Control_TextChanged;
        }

        /// <summary>
        /// Bar items report clicks through ItemClick, whose ItemClickEventArgs carries the clicked
        /// item.
        /// </summary>
        private void RegisterBarItem(object sender, ControlEventArgs<BarItem> e)
        {
            e.Control.ItemClick += Control_Click;
        }

        private void UnRegisterBarItem(object sender, ControlEventArgs<BarItem> e)
        {
            e.Control.ItemClick -= Control_Click;
        }

        /// <summary>
        /// Serves both Click and ItemClick through method group variance. Controls and tool strip
        /// items are found from sender, and bar items from ItemClickEventArgs.Item. The checks run
        /// in sequence, so a bar item click wins whenever e is ItemClickEventArgs. An unbound item
        /// yields a null command and nothing runs. The item itself is passed to Execute as the
        /// sender.
        /// </summary>
        private void Control_Click(object sender, EventArgs e)
        {
            ICommand command = null;
            object sendingSender = null;
            var control = sender as Control;
            var toolStripItem = sender as ToolStripItem;
            var ice = e as ItemClickEventArgs;
            if (control != null)
            {
                sendingSender = control;
                command = m_Controls.GetICommand(control);
            }
            if (toolStripItem != null)
            {
                sendingSender = toolStripItem;
                command = m_ToolStripItems.GetICommand(toolStripItem);
            }
            if (ice != null)
            {
                sendingSender = ice.Item;
                command = m_BarItems.GetICommand(ice.Item);
            }
            if (command != null)
            {
                command.Execute(sendingSender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets a direct Visible change on a bound control or tool strip item back to the command's
        /// Visible. Example: code hides a button bound to a visible command; VisibleChanged fires
        /// and the button is shown again. Setting the flag before writing back stops that write
        /// from re-entering here, and the finally clears the flag even if a write throws.
        /// </summary>
        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            if (m_ChangingProperties)
            {
                return;
            }
            try
            {
                m_ChangingProperties = true;
                ICommand command;
                var control = sender as Control;
                var toolStripItem = sender as ToolStripItem;
                // sender can be a Control or a ToolStripItem but not both, so at most one branch
                // runs. Unbound items get a null command and are left alone.
                if (control != null)
                {
                    command = m_Controls.GetICommand(control);
                    if (command != null)
                    {
                        // Comparing first skips the write, and with it another change event, when
                        // the values already agree.
                        if (control.Visible != command.Visible)
                        {
                            control.Visible = command.Visible;
                        }
                    }
                }
                if (toolStripItem != null)
                {
                    command = m_ToolStripItems.GetICommand(toolStripItem);
                    if (command != null)
                    {
                        if (toolStripItem.Visible != command.Visible)
                        {
                            toolStripItem.Visible = command.Visible;
                        }
                    }
                }
            }
            finally
            {
                m_ChangingProperties = false;
            }
        }

        /// <summary>
        /// Works like Control_VisibleChanged but for Enabled. The item is set back to whatever
        /// command.Enabled reports at that moment.
        /// </summary>
        private void Control_EnabledChanged(object sender, EventArgs e)
        {
            if (m_ChangingProperties)
            {
                return;
            }
            try
            {
                m_ChangingProperties = true;
                ICommand command;
                var control = sender as Control;
                var toolStripItem = sender as ToolStripItem;
                if (control != null)
                {
                    command = m_Controls.GetICommand(control);
                    if (command != null)
                    {
                        if (control.Enabled != command.Enabled)
                        {
                            control.Enabled = command.Enabled;
                        }
                    }
                }
                if (toolStripItem != null)
                {
                    command = m_ToolStripItems.GetICommand(toolStripItem);
                    if (command != null)
                    {
                        if (toolStripItem.Enabled != command.Enabled)
                        {
                            toolStripItem.Enabled = command.Enabled;
                        }
                    }
                }
            }
            finally
            {
                m_ChangingProperties = false;
            }
        }

        /// <summary>
        /// Reverts text edits only for commands with UpdateControlText. For other commands the
        /// item's text may change freely.
        /// </summary>
        private void Control_TextChanged(object sender, EventArgs e)
        {
            if (m_ChangingProperties)
            {
                return;
            }
            try
            {
                m_ChangingProperties = true;
                ICommand command;
                var control = sender as Control;
                var toolStripItem = sender as ToolStripItem;
                if (control != null)
                {
                    command = m_Controls.GetICommand(control);
                    if (command != null)
                    {
                        // Both conditions are needed. Without UpdateControlText the command does
                        // not own the text, and an equal text needs no write.
                        if (command.UpdateControlText && control.Text != command.Name)
                        {
                            control.Text = command.Name;
                        }
                    }
                }
                if (toolStripItem != null)
                {
                    command = m_ToolStripItems.GetICommand(toolStripItem);
                    if (command != null)
                    {
                        if (command.UpdateControlText && toolStripItem.Text != command.Name)
                        {
                            toolStripItem.Text = command.Name;
                        }
                    }
                }
            }
            finally
            {
                m_ChangingProperties = false;
            }
        }

        /// <summary>
        /// Binding table for one item kind. m_Controls gives each item's Command, and m_Commands
        /// lists the items bound to each Command, so one command change can be fanned out to all
        /// its items. Items serve as dictionary keys and are matched by their own equality.
        /// </summary>
        private class ControlToCommandType<T> : IDisposable
            where T : class
        {
            /// <summary>
            /// SetCommandName keeps this in step with m_Controls. When a command's last item is
            /// unbound its list is left empty, and the key stays.
            /// </summary>
            private readonly Dictionary<Command, List<T>> m_Commands = new Dictionary<Command, List<T>>();
            private readonly Dictionary<T, Command> m_Controls = new Dictionary<T, Command>();

            public ControlToCommandType(ICommandService commandService)
            {
                CommandService = commandService;
            }

            public ICommandService CommandService { get; }

            #region IDisposable Members

            /// <summary>
            /// Raises unregister for every bound item, so handlers come off both the commands and
            /// the items. The two dictionaries are not changed here.
            /// </summary>
            public void Dispose()
            {
                foreach (T control in m_Controls.Keys)
                {
                    OnUnRegisterControl(new ControlEventArgs<T>(control, m_Controls[control]));
                }
            }

            #endregion

            public event EventHandler<ControlEventArgs<T>> RegisterControl;
            public event EventHandler<ControlEventArgs<T>> UnRegisterControl;
            public event EventHandler<CommandEventArgs<T>> EnabledChanged;
            public event EventHandler<CommandEventArgs<T>> NameChanged;
            public event EventHandler<CommandEventArgs<T>> VisibleChanged;

            /// <summary>
            /// Covers every command key in m_Commands, including keys whose lists are now empty. It
            /// pushes enabled, name and visible state to each of their items through the
            /// controller's handlers.
            /// </summary>
            public void CheckCommandStatuses()
            {
                foreach (Command command in m_Commands.Keys)
                {
                    ICommand iCommand = CommandService[command];
                    OnEnabledChanged(iCommand, EventArgs.Empty);
                    OnNameChanged(iCommand, EventArgs.Empty);
                    OnVisibleChanged(iCommand, EventArgs.Empty);
                }
            }

            /// <summary>
            /// A null item is ignored. A non-None value binds or rebinds the item and appends it to
            /// the new command's list. None unbinds the item, or does nothing if it was not bound.
            /// </summary>
            public void SetCommandName(T control, Command value)
            {
                if (control == null)
                {
                    return;
                }

                if (value != Command.None)
                {
                    // Rebinding moves the item from the old command's list to the new one. For
                    // example, an item on A set to B leaves A's list and joins B's.
                    // For a different command the item is unregistered from the old one and
                    // registered with the new one. Rebinding to the same command raises neither.
                    if (m_Controls.ContainsKey(control))
                    {
                        Command command = m_Controls[control];
                        m_Controls[control] = value;
                        // The item is removed from the old list even when the command is
                        // unchanged. In that case it is re-added at the end of the same list
                        // below.
                        m_Commands[command].Remove(control);
                        if (command != value)
                        {
                            OnUnRegisterControl(new ControlEventArgs<T>(control, command));
                            OnRegisterControl(new ControlEventArgs<T>(control, value));
                        }
                    }
                    else
                    {
                        m_Controls[control] = value;
                        // OnRegisterControl runs before the item is added to m_Commands below,
                        // here and on rebind above. Its immediate state push therefore reaches
                        // only items already bound to value, and the new item gets its state
                        // later, for example from CheckCommandStatuses in EndInit.
                        OnRegisterControl(new ControlEventArgs<T>(control, value));
                    }

                    if (!m_Commands.ContainsKey(value))
                    {
                        m_Commands[value] = new List<T>();
                    }
                    m_Commands[value].Add(control);
                }
                else
                {
                    if (m_Controls.ContainsKey(control))
                    {
                        Command command = m_Controls[control];
                        // Detaches the command and item handlers before dropping the binding from
                        // both lookups.
                        OnUnRegisterControl(new ControlEventArgs<T>(control, command));
                        m_Controls.Remove(control);
                        if (m_Commands.ContainsKey(command))
                        {
                            m_Commands[command].Remove(control);
                        }
                    }
                }
            }

            /// <summary>
            /// Unbound items report None, which matches the designer DefaultValue on the property
            /// methods.
            /// </summary>
            public Command GetCommandName(T control)
            {
                if (m_Controls.ContainsKey(control))
                {
                    return m_Controls[control];
                }
                return Command.None;
            }

            /// <summary>
            /// Looks up the live command through CommandService on each call instead of caching it.
            /// Returns null for unbound items, otherwise whatever the service returns for the bound
            /// key.
            /// </summary>
            public ICommand GetICommand(T control)
            {
                if (m_Controls.ContainsKey(control))
                {
                    return CommandService[m_Controls[control]];
                }
                return null;
            }

            /// <summary>
            /// Hooks the map's three handlers onto the command's change events, pushes the current
            /// state once, then raises RegisterControl so the controller hooks the item. If the
            /// service has no command for the key, the state hooks are skipped but the controller
            /// still hooks the item.
            /// </summary>
            private void OnRegisterControl(ControlEventArgs<T> cea)
            {
                ICommand command = CommandService[cea.Command];
                if (command != null)
                {
                    command.EnabledChanged += OnEnabledChanged;
                    command.NameChanged += OnNameChanged;
                    command.VisibleChanged += OnVisibleChanged;

                    OnEnabledChanged(command, EventArgs.Empty);
                    OnNameChanged(command, EventArgs.Empty);
                    OnVisibleChanged(command, EventArgs.Empty);
                }

                if (RegisterControl != null)
                {
                    RegisterControl(this, cea);
                }
            }

            /// <summary>
            /// Mirrors OnRegisterControl, but pushes no state.
            /// </summary>
            private void OnUnRegisterControl(ControlEventArgs<T> cea)
            {
                ICommand command = CommandService[cea.Command];
                if (command != null)
                {
                    command.EnabledChanged -= OnEnabledChanged;
                    command.NameChanged -= OnNameChanged;
                    command.VisibleChanged -= OnVisibleChanged;
                }

                if (UnRegisterControl != null)
                {
                    UnRegisterControl(this, cea);
                }
            }

            /// <summary>
            /// sender is the ICommand raising the change. Its Command key finds every item bound to
            /// it, and one VisibleChanged is raised per item for the controller to write. Nothing
            /// is raised when no subscriber is attached or no list exists for the key.
            /// </summary>
            private void OnVisibleChanged(object sender, EventArgs e)
            {
                var command = (ICommand) sender;
                if (VisibleChanged != null && m_Commands.ContainsKey(command.Command))
                {
                    foreach (T cm in m_Commands[command.Command])
                    {
                        VisibleChanged(this, new CommandEventArgs<T>(cm, command));
                    }
                }
            }

            /// <summary>
            /// Same fan-out as OnVisibleChanged, for the command name.
            /// </summary>
            private void OnNameChanged(object sender, EventArgs e)
            {
                var command = (ICommand) sender;
                if (NameChanged != null && m_Commands.ContainsKey(command.Command))
                {
                    foreach (T cm in m_Commands[command.Command])
                    {
                        NameChanged(this, new CommandEventArgs<T>(cm, command));
                    }
                }
            }

            /// <summary>
            /// Same fan-out as OnVisibleChanged, for enablement.
            /// </summary>
            private void OnEnabledChanged(object sender, EventArgs e)
            {
                var command = (ICommand) sender;
                if (EnabledChanged != null && m_Commands.ContainsKey(command.Command))
                {
                    foreach (T cm in m_Commands[command.Command])
                    {
                        EnabledChanged(this, new CommandEventArgs<T>(cm, command));
                    }
                }
            }
        }

        /// <summary>
        /// Carries the live ICommand, so handlers read its current Visible, Enabled or Name.
        /// </summary>
        private class CommandEventArgs<T> : EventArgs
        {
            public CommandEventArgs(T control, ICommand command)
            {
                Control = control;
                Command = command;
            }

            public T Control { get; }
            public ICommand Command { get; }
        }

        /// <summary>
        /// Carries the Command key rather than the ICommand; receivers look up the command if they
        /// need it.
        /// </summary>
        private class ControlEventArgs<T> : EventArgs
        {
            public ControlEventArgs(T control, Command command)
            {
                Control = control;
                Command = command;
            }

            public T Control { get; }
            public Command Command { get; }
        }
    }
}
