using System;
using EnvDTE;
using EnvDTE80;
using log4net;
using Microsoft.VisualStudio.CommandBars;
using AssemblyCaching;
using Commands;
using ZalriLio.Reflector.Addin.ControlsJuggler;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Addin.Properties;

namespace DebuggerIntegration
{
	internal partial class DecompiledCodeCommand : IIntegrationCommand
	{
		private readonly DTE2 _dte2;
		private readonly ICodeLocationCache _editorManager;
		private readonly IDefinitionJumper _definitionJumper;
		private readonly CommandRegistry _commandRegistry;
		
		private CommandBarButton _commandBarButton;
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		public DecompiledCodeCommand(DTE2 dte2, ICodeLocationCache editorManager, IDefinitionJumper definitionJumper, CommandRegistry commandRegistry)
		{
			this._dte2 = dte2;
			this._commandRegistry = commandRegistry;
			this._definitionJumper = definitionJumper;
			this._editorManager = editorManager;
		}

		public void AddCommand()
		{
			var command = _commandRegistry.CreateCommandWithImage(ReflectorCommand.DecompiledCodeGoToDefinition, null);
			AddMatchButton(Resources.GoToDefinition, command);
		}

		public void RemoveCommand()
		{
			// Only COM, disposed-object and argument exceptions are logged and swallowed. The
			// field is cleared only after a successful delete, so a later call tries the delete
			// again.
			if (_commandBarButton != null)
				try
				{
					_commandBarButton.Delete(true);
					_commandBarButton = null;
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					_log.Warn(Resources.RemoveCommandBarButtonFailed, ex);
				}
				catch (ObjectDisposedException ex)
				{
					_log.Warn(Resources.RemoveCommandBarButtonFailed, ex);
				}
				catch (ArgumentException ex)
				{
					_log.Warn(Resources.RemoveCommandBarButtonFailed, ex);
				}
		}

		#region IIntegrationCommand Members
		public CommandState GetStatus()
		{
			var window = _dte2.ActiveWindow;
			if (window.Document!=null)
			{
				string fileName = window.Document.FullName;
				// Non-text views such as designers have no text selection.
				var textSelection = window.Document.Selection as TextSelection;
				if (textSelection == null)
					return CommandState.Disabled;

				string identifierString = _editorManager.RowCols2Identifier(fileName, textSelection.CurrentLine, textSelection.CurrentColumn);
				if(identifierString !=null && _editorManager.GetNavigationTarget(identifierString) != null)
				{
					return CommandState.Enabled;
				}
			}
			return CommandState.Disabled;
		}

		public void JumpToDefinition()
		{
			var window = _dte2.ActiveWindow;
			string fileName = window.Document.FullName;
			// Casts without checks, so it relies on an active text document, the same condition
			// GetStatus requires before it enables the command.
			var textSelection = (TextSelection)window.Document.Selection;
			string text = _editorManager.RowCols2Identifier(fileName, textSelection.CurrentLine, textSelection.CurrentColumn);
			if (text !=null)
				this._definitionJumper.TryJumpTo(text);
		}
		#endregion
	}
}
