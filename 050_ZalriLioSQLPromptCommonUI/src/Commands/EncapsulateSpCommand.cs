/*
 * Turns the selected script into a new stored procedure. The command action clears old markers and
 * asks the refactoring engine for a result. If a result comes back, it marks and scrolls to the
 * affected range and shows the wizard. On OK it can rewrite the source inside one undo context,
 * then opens the generated procedure in a new query window named after it, using the editor's
 * connection.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using System;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Forms.EncapsulateSP;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public class EncapsulateSpCommand : EditorWindowCommand
	{
		private readonly IQueryWindowFactory _queryWindowFactory;

		public EncapsulateSpCommand(string commandName,
		                            string caption,
		                            IQueryWindowFactory queryWindowFactory,
		                            IInteractionService interactionService,
		                            IEditorWindowController editorWindowController,
		                            ICapabilityUsagePersister capabilityUsagePersister)
			: base(commandName,
			       caption,
			       null,
			       capabilityUsagePersister,
			       editorWindowController,
			       null,
			       false,
			       MenuIcons.None,
			       "SQL::Ctrl+B, Ctrl+E")
		{
			_queryWindowFactory = queryWindowFactory;
			// The second action argument is ignored; the captured interaction service is passed to
			// the refactoring engine on each run.
			CommandAction = (x, _) => EncapsulateSelected(x, interactionService);
		}

		private void EncapsulateSelected(IEditorWindow editor, IInteractionService interactionService)
		{
			if (editor != null)
			{
				// Clears any marker left from an earlier run before a new one is placed.
				editor.RemoveMarkers<EncapsulateSpMarker>();

				EncapsulateStoredProcedureResult encapsulator = Refactor.Refactor.EncapsulateStoredProcedure(editor, interactionService);
				// A null result means nothing can be encapsulated, so no dialog is shown.
				if (encapsulator != null)
				{
					ShowDialogAndPerformRefactoring(encapsulator, editor);
				}
			}
		}

		private void ShowDialogAndPerformRefactoring(EncapsulateStoredProcedureResult encapsulator, IEditorWindow editor)
		{
			try
			{
				// The result holds character offsets; start and start plus length are mapped to
				// editor positions, so start 10 and length 5 cover offsets 10 to 15.
				Selection selection = new Selection(editor.ScriptProvider.PositionFromIndex(encapsulator.SelectionStart),
				                                    editor.ScriptProvider.PositionFromIndex(encapsulator.SelectionStart
				                                                                            + encapsulator.SelectionLength));
				editor.AddMarker(new EncapsulateSpMarker(selection));
				editor.EnsureVisible(selection);

				EncapsulateSpWizard wizard = new EncapsulateSpWizard();
				wizard.Refactoring = encapsulator;
				wizard.InitializingForm = false;
				wizard.SetCodeText();

				wizard.SetFocus();

				if (wizard.ShowDialog() == DialogResult.OK)
				{
					// replace the selected text, if the user decided to do so
					if (wizard.RewriteSourceCodeText)
					{
						// The undo entry uses the caption with its "&" characters removed.
						string undoContextDescription = Caption.Replace("&", "");
						// All edits of the rewrite share one undo context, so a single undo
						// reverts them together.
						using (editor.OpenUndoContext(undoContextDescription))
						{
							encapsulator.RewriteSourceText(editor.ScriptProvider);
						}
					}
					// and open a new tab containing the procedure	

					StringBuilder scriptBuilder = new StringBuilder();
					// The procedure text is written into memory first, then used as the content of
					// the new window.
					using (var scriptWriter = new System.IO.StringWriter(scriptBuilder))
					{
						encapsulator.WriteStoredProcedure(scriptWriter);
					}
					// open the new tab

					_queryWindowFactory.OpenNewQueryWindow(scriptBuilder.ToString(),
					                                       encapsulator.NewProcedureName,
					                                       editor.ConnectionProperties);
				}
			}
			finally
			{
				// This runs after OK, cancel or an exception, so the highlight never outlives the
				// dialog.
				editor.RemoveMarkers<EncapsulateSpMarker>();
			}
		}
	}
}
