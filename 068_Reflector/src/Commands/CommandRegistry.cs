/*
 * Registers the add-in's menu commands with the host's command table and maps host command names
 * back to ReflectorCommand values. CreateCommand picks an id, caption and tooltip for each
 * command, deletes any earlier registration under the same full name, and adds it again. It
 * chooses between a custom image and a plain button by looking at the host version. ParseCommand
 * does the reverse lookup for QueryStatus and Exec in Connect. GetCommandTypes supplies a
 * per-command list of exception types, set up in the constructor, which Exec hands to its error
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EnvDTE;
using EnvDTE80;
using App.Resources;
using UsageReporting;
using ZalriLio.Reflector.Addin.ControlsJuggler;
using ZalriLio.Reflector.Addin.Engine;

namespace Commands
{
    class CommandRegistry
    {
        private readonly DTE2 m_dte2;
        private readonly AddIn m_addIn;
        /// <summary>
        /// Per-command lists of exception types that Exec passes to its error handler.
        /// GetCommandTypes reads this map, and only the constructor fills it.
        /// </summary>
        private readonly IDictionary<ReflectorCommand, IList<Type>> m_exceptionsToRethrow = new Dictionary<ReflectorCommand, IList<Type>>();

        public CommandRegistry(DTE2 dte2, AddIn addIn)
        {
            m_dte2 = dte2;
            m_addIn = addIn;
            // Only CheckForUpdates and OpenInReflector get an entry, each holding a single
            // exception type. Every other command falls through to the empty list in
            // GetCommandTypes.
            var checkForUpdatesExceptionDescriptions = new List<Type>();
            checkForUpdatesExceptionDescriptions.Add(typeof(CheckForUpdatesException));
            m_exceptionsToRethrow.Add(ReflectorCommand.CheckForUpdates, checkForUpdatesExceptionDescriptions);

            var readerId = new List<Type>();
            readerId.Add(typeof(ReflectorOpenerException));
            m_exceptionsToRethrow.Add(ReflectorCommand.OpenInReflector, readerId);
        }

        /// <summary>
        /// Returns a freshly registered Command, or the existing one if deleting it failed.
        /// imageSucceeded reports whether vs2010Image was used as the button picture.
        /// </summary>
        public Command CreateCommand(ReflectorCommand reflectorCommand, Image vs2010Image, out Boolean imageSucceeded )
        {
            // imageSucceeded stays false unless the version-prefix branch below runs.
            imageSucceeded = false;
            string commandId;
            string commandText;
            string commandTooltip;
            // The command id comes from the string table, and the caption and tooltip come from
            // the localized Messages class. The same id is later joined to the ProgID to form the
            // full command name.
            switch (reflectorCommand)
            {
                case ReflectorCommand.OpenInReflector:
                    commandId = (string)StringTable2.TextAt106122Len50();
                    commandText = Messages.OpenInReflectorButtonText();
                    commandTooltip = Messages.OpenInReflectorTooltip();
                    break;
                case ReflectorCommand.AssemblyChooser:
                    commandId = (string)StringTable2.TextAt96530Len50();
                    commandText = Messages.DependencySorterButtonText();
                    commandTooltip = Messages.DependencySorterTooltip();
                    break;
                case ReflectorCommand.About:
                    commandId = (string)StringTable2.TextAt95734Len30();
                    commandText = Messages.AboutButtonText();
                    commandTooltip = Messages.AboutTooltip();
                    break;
                case ReflectorCommand.ObjectBrowserGoToDecompiledDefinition:
                    commandId = (string)StringTable2.TextAt94302Len94();
                    commandText = Messages.GoToDecompiledDefinitionFromObjectBrowserButtonText();
                    commandTooltip = Messages.GoToDecompiledDefinitionFromObjectBrowserTooltip();
                    break;
                case ReflectorCommand.DecompiledCodeGoToDefinition:
                    commandId = (string)StringTable2.TextAt93060Len76();
                    commandText = Messages.GoToDecompiledDefinitionFromCodeButtonText();
                    commandTooltip = Messages.GoToDecompiledDefinitionFromCodeTooltip();
                    break;
                case ReflectorCommand.DebugExe:
                    commandId = (string)StringTable2.TextAt92198Len36();
                    commandText = Messages.DebugExeButtonText();
                    commandTooltip = Messages.DebugExeTooltip();
                    break;
                case ReflectorCommand.ExploreDecompiled:
                    commandId = (string)StringTable2.TextAt101978Len54();
                    commandText = Messages.ViewDefinitionInBrowserButtonText();
                    commandTooltip = Messages.ViewDefinitionInBrowserTooltip();
                    break;
                case ReflectorCommand.HelpTopics:
                    commandId = (string)StringTable2.TextAt90842Len40();
                    commandText = Messages.HelpButtonText();
                    commandTooltip = Messages.HelpTooltip();
                    break;
                case ReflectorCommand.Activate:
                    commandId = (string)StringTable2.TextAt90168Len36();
                    commandText = Messages.ActivateButtonText();
                    commandTooltip = Messages.ActivateTooltip();
                    break;
                case ReflectorCommand.Deactivate:
                    commandId = (string)StringTable2.TextAt89558Len40();
                    commandText = Messages.DeactivateButtonText();
                    commandTooltip = Messages.DeactivateTooltip();
                    break;
                case ReflectorCommand.ResetDevPath:
                    commandId = (string)StringTable2.TextAt89234Len44();
                    commandText = Messages.ResetDevPathButtonText();
                    commandTooltip = Messages.ResetDevPathTooltip();
                    break;
                case ReflectorCommand.ViewInAssembliesTree:
                    commandId = (string)StringTable2.TextAt88476Len60();
                    commandText = Messages.AssemblyBrowserButtonText();
                    commandTooltip = Messages.AssemblyBrowserTooltip();
                    break;
                case ReflectorCommand.GoToSupportForum:
                    commandId = (string)StringTable2.TextAt87408Len52();
                    commandText = Messages.GoToSupportForumButtonText();
                    commandTooltip = Messages.GoToSupportForumTooltip();
                    break;
                case ReflectorCommand.CheckForUpdates:
                    commandId = (string)StringTable2.TextAt86600Len50();
                    commandText = Messages.CheckForUpdatesButtonText();
                    commandTooltip = Messages.CheckForUpdatesTooltip();
                    break;
                default:
                    // An enum value with no case lands here. A new ReflectorCommand member needs a
                    // case here, a matching check in ParseCommand, and a case in
                    // Connect.GetReflectorCommandObject.
                    throw new ArgumentOutOfRangeException("reflectorCommand");
            }
            // AddNamedCommand2 takes the context GUID array by ref, so an empty array is passed
            // rather than null.
            object[] contextGUIDs = new object[] { };
            Commands2 commands = (Commands2)m_dte2.Commands;
            Command result = null;
            try
            {
                // The full name is the add-in's ProgID, a fixed string from the table, and the
                // command id. Item throws when no such command exists, and the catch below
                // swallows that.
                result = commands.Item(m_addIn.ProgID + (string)StringTable2.TextAt480Len2() + commandId, -1);
                // Any existing command of that name is deleted so that it can be added afresh.
                result.Delete();
                result = null;
            }
            catch (Exception)
            {
                // all's well
            }
            // result is non-null only when Item found the command but Delete threw. In that case
            // the old command is returned as it is and nothing is added.
            if (result==null)
            {
                string dteVersion = m_dte2.Version;
                // If the host version string starts with the table prefix, the caller's Image is
                // used as a custom bitmap. Otherwise no picture is supplied.
                if (dteVersion.StartsWith((string)StringTable2.ReadFragment3286Len2()))
                {
                    // MSOButton is false, so vs2010Image is taken as the bitmap itself. The status
                    // flags Supported (1) and Enabled (2) are distinct bits, so adding them gives
                    // 3, the same as OR-ing them.
                    result = commands.AddNamedCommand2(m_addIn, commandId, commandText, commandTooltip, false, vs2010Image, ref contextGUIDs, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled, vsCommandControlType.vsCommandControlTypeButton);
                    imageSucceeded = true;
                }
                else
                {
                    // MSOButton is true with bitmap 0, so vs2010Image is ignored and
                    // imageSucceeded stays false.
                    result = commands.AddNamedCommand2(m_addIn, commandId, commandText, commandTooltip, true, 0, ref contextGUIDs, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled, vsCommandControlType.vsCommandControlTypeButton);
                }
            }
            return result;
        }

        /// <summary>
        /// Matches the full host command name against the ProgID joined with a fixed string per
        /// command, using ordinal, case-sensitive string equality, and tests the commands in a
        /// fixed order.
        /// </summary>
        public ReflectorCommand? ParseCommand(string commandName)
        {
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment96528Len52()) return ReflectorCommand.AssemblyChooser;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment95732Len32()) return ReflectorCommand.About;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment224238Len52()) return ReflectorCommand.OpenInReflector;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment94300Len96()) return ReflectorCommand.ObjectBrowserGoToDecompiledDefinition;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment93058Len78()) return ReflectorCommand.DecompiledCodeGoToDefinition;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment92196Len38()) return ReflectorCommand.DebugExe;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment220016Len56()) return ReflectorCommand.ExploreDecompiled;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment90840Len42()) return ReflectorCommand.HelpTopics;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment90166Len38()) return ReflectorCommand.Activate;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment89556Len42()) return ReflectorCommand.Deactivate;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment89232Len46()) return ReflectorCommand.ResetDevPath;
            if (commandName == m_addIn.ProgID + (string)StringTable2.ReadFragment88474Len62()) return ReflectorCommand.ViewInAssembliesTree;
            if (commandName == m_addIn.ProgID + (string)StringTable2.TextAt87406Len54()) return ReflectorCommand.GoToSupportForum;
            if (commandName == m_addIn.ProgID + (string)StringTable2.TextAt86598Len52()) return ReflectorCommand.CheckForUpdates;
            // Names belonging to other add-ins, or any name not listed above, give null.
            // QueryStatus and Exec treat that as "not ours".
            return null;
        }

        /// <summary>
        /// Convenience wrapper that throws away whether the image was applied.
        /// </summary>
        public Command CreateCommandWithImage(ReflectorCommand reflectorCommand, Image image)
        {
            Boolean meaninglessBoolean;
            return CreateCommand(reflectorCommand, image, out meaninglessBoolean);
        }

        /// <summary>
        /// Returns an empty list for commands with no entry. Otherwise it returns the stored list
        /// itself, so a caller that changes the returned list changes the registry's entry.
        /// </summary>
        public IList<Type> GetCommandTypes(ReflectorCommand reflectorCommand)
        {
            if (!m_exceptionsToRethrow.ContainsKey(reflectorCommand))
                return new List<Type>();
            else
                return m_exceptionsToRethrow[reflectorCommand];
        }
    }
}
