/*
 * Adds the ReflectorCommand.OpenInReflector command as buttons on command bars and removes them
 * again. AddCommand creates or fetches the command through CommandRegistry and places three
 * buttons. It is guarded by isAdded, so repeated calls do nothing. RemoveCommand clears the flag
 * and deletes the tracked buttons. FindInsertionIndex and GetCommandForButton find a slot next to
 * existing buttons whose command names share a prefix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using App.Resources;
using EnvDTE;
using EnvDTE80;
using LoggingSupport;
using log4net;
using Microsoft.VisualStudio.CommandBars;
using ZalriLio.Reflector.Addin.ControlsJuggler;

namespace Commands
{
    internal partial class CommandBarIntegration
    {
        private static readonly ILog Log =
            LogService2.GetLogger((string)StringTable2.TextAt80638Len102());

        /// <summary>
        /// Loaded once from an embedded resource in the type initializer.
        /// </summary>
        private static readonly Image CommandImage =
            Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream((string)StringTable2.ReadFragment79188Len98()));
        private bool isAdded;
        private readonly DTE2 dte;
        private readonly CommandRegistry commandRegistry;
        private readonly List<CommandBarButton> buttons = new List<CommandBarButton>();

        public CommandBarIntegration(DTE2 dte, CommandRegistry commandRegistry)
        {
            this.dte = dte;
            this.commandRegistry = commandRegistry;
        }

        public void AddCommand()
        {
            if (!isAdded)
            {
                bool created;
                // created tells each AddCommandButton call whether the command is new; only the
                // last call gets an extra string.
                Command command = commandRegistry.CreateCommand(ReflectorCommand.OpenInReflector, CommandImage, out created);
                AddCommandButton(command, (string)StringTable2.ReadFragment84510Len54(), created, null);
                AddCommandButton(command, (string)StringTable2.ReadFragment83804Len54(), created, null);
                AddCommandButton(command, (string)StringTable2.ReadFragment82988Len22(), created, (string)StringTable2.ReadFragment82738Len30());
                // Set only after all three buttons are added, so an exception leaves it false and
                // a later call retries all three.
                isAdded = true;
            }
        }

        /// <summary>
        /// Controls is a 1-based COM collection, hence index + 1. The scan remembers the last
        /// button whose command name starts with commandPrefix and stops at the first group start
        /// after a match. It returns the slot after that button, or 1 when nothing matched. For
        /// example, matches at 2 and 3 followed by a group start at 4 return 4.
        /// </summary>
        private int FindInsertionIndex(CommandBar commandBar, string commandPrefix)
        {
            int num1 = 0;
            for (int index = 0; index < commandBar.Controls.Count; ++index)
            {
                int num2 = index + 1;
                CommandBarControl control = commandBar.Controls[num2];
                if (num1 > 0 && control.BeginGroup)
                    break;
                CommandBarButton commandBarButton = control as CommandBarButton;
                if (commandBarButton != null)
                {
                    Command command1 = GetCommandForButton(commandBarButton);
                    if (command1 != null && command1.Name.StartsWith(commandPrefix))
                        num1 = num2;
                }
            }
            return num1 + 1;
        }

        private Command GetCommandForButton(CommandBarButton button)
        {
            try
            {
                EnvDTE.Commands commands = dte.Commands;
                string str;
                int num;
                // CommandInfo yields the command's GUID and ID. A null GUID means the button has
                // no command, and COM errors also give null.
                commands.CommandInfo(button, out str, out num);
                if (str == null)
                    return null;
                return commands.Item(str, num);
            }
            catch (COMException)
            {
                return null;
            }
        }

        public void RemoveCommand()
        {
            if (!isAdded)
                return;
            // Cleared before deletion, so a failed removal is not retried by a later call.
            isAdded = false;
            try
            {
                using (List<CommandBarButton>.Enumerator enumerator = buttons.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        CommandBarButton current = enumerator.Current;
                        // Delete(true) removes each button temporarily. The first COM,
                        // disposed-object or argument exception stops the loop and is logged as a
                        // warning, which leaves the later buttons in place.
                        if (current != null)
                            current.Delete(true);
                    }
                }
            }
            catch (COMException ex)
            {
                Log.Warn(StringTable2.ReadFragment82206Len104(), ex);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Warn(StringTable2.ReadFragment82206Len104(), ex);
            }
            catch (ArgumentException ex)
            {
                Log.Warn(StringTable2.ReadFragment82206Len104(), ex);
            }
        }
    }
}
