using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Analysis.AutoFixes;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Scripts;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Engine.Format;
using ZalriLio.SqlPrompt.Engine.Format.Refactor;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Engine.Options;
using ZalriLio.SqlPrompt.Metadata.Engine.Progress;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Exceptions;
using Format.Engine;
using Format.Engine.Formatting.Options;
using Format.Engine.Styles;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Engine.Format;
using ZalriLio.SqlPrompt.Options.Layout;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    public static partial class Refactor
    {
        public static void RecaseKeywords(IEditorWindow editor, IInteractionService interactionService,
            IActiveStyleTracker activeStyleTracker)
        {
            var promptEngine = editor.PromptEngine;

            var grammar = GetGrammar(editor);
            var settings = activeStyleTracker.GetActiveStyle().LayoutOptions;
            var refactoring = ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetRecaseKeywordsRefactoring(promptEngine, grammar, settings);
            RunRefactorings(editor, interactionService, refactoring);
        }

        public static void InsertSemicolons(IEditorWindow editor, IInteractionService interactionService)
        {
            var promptEngine = editor.PromptEngine;
            RunRefactorings(editor, interactionService,
                ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetSemicolonRefactoring(promptEngine.ServerVersion, promptEngine.DefaultDatabase));
        }

        public static void ExpandWildcards(IEditorWindow editor, IInteractionService interactionService,
            IFormatter formatter, IActiveStyleTracker activeStyleTracker)
        {
            RunRefactorings(editor, interactionService,
                ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetExpandWildcardRefactoring(editor.PromptEngine, editor, formatter, activeStyleTracker));
        }

        public static void QualifyObjects(IEditorWindow editor, IInteractionService interactionService)
        {
            var promptEngine = editor.PromptEngine;
            var engineOptions = editor.Options.Engine;

            RunRefactorings(editor, interactionService,
                ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetQualifyObjectNamesRefactoring(engineOptions, promptEngine.DefaultDatabase, promptEngine.ServerVersion));
        }

        public static void RemoveSquareBrackets(IEditorWindow editor, IInteractionService interactionService)
        {
            var promptEngine = editor.PromptEngine;
            RunRefactorings(editor, interactionService,
                ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetRemoveSquareBracketsRefactoring(promptEngine.ServerVersion, promptEngine.DefaultDatabase));
        }

        public static void AddSquareBrackets(IEditorWindow editor, IInteractionService interactionService)
        {
            var promptEngine = editor.PromptEngine;
            RunRefactorings(editor, interactionService,
                ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetAddSquareBracketsRefactoring(promptEngine.ServerVersion, promptEngine.DefaultDatabase));
        }

        public static void RemoveComments(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetRemoveCommentsRefactoring());
        }

        public static void UncommentSelection(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetUncommentSelectionRefactoring());
        }

        public static void CommentSelection(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetCommentSelectionRefactoring());
        }

        public static void AddCommasToSelection(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetAddCommasRefactoring());
        }

        public static void AddQuotesAndCommasToSelection(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetAddQuotesAndCommasRefactoring());
        }

        public static void DisableFormattingForSelection(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetDisableFormattingRefactoring(editor));
        }

        public static void CollapseWhitespace(IEditorWindow editor, IInteractionService interactionService)
        {
            RunRefactorings(editor, interactionService,
                            ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetUnformatRefactoring());
        }

        public static void InlineExec(IEditorWindow editor, IInteractionService interactionService, IFormatter formatter,
            IActiveStyleTracker activeStyleTracker)
        {
            var execStringsRefactoring = ZalriLio.SqlPrompt.Engine.Refactor.RefactorEngine.GetInlineExecRefactoring(editor.PromptEngine, editor, formatter, activeStyleTracker);
            RunRefactorings(editor, interactionService,
                            execStringsRefactoring);
        }

        public static void ApplyAutofix(IEditorWindow editor, IInteractionService interactionService,
            IFormatter formatter, IActiveStyleTracker activeStyleTracker, IAnalysisIssue issue)
        {
            // Usage is reported before the fix runs, so it is counted even if the fix fails or is
            // cancelled.
            _usageReporter.ReportFeatureUsage(featureName: "codeanalysis.issue.autofixed",
                new PayloadItem(key: "issueCode", value: issue.Code));

            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);

            var autoFixRefactoringAdapter = new AutoFixRefactoringAdapter(issue.AutoFix, issue.Area, editor.ScriptProvider,
                editor.PromptEngine, formatter, activeStyleTracker, editor.Options, editor.ConnectionProperties);
            // The single auto-fix is wrapped as a one-item refactoring sequence so it goes through
            // the same run path as the other commands.
            RunRefactorings(editor, interactionService, new[] { new RefactoringSource(autoFixRefactoringAdapter) });
        }

        public static EncapsulateStoredProcedureResult EncapsulateStoredProcedure(IEditorWindow editor, IInteractionService interactionService)
        {
            _usageReporter.ReportProductUsage(ProductUsageEventType.DatabaseRefactoring);
            EncapsulateStoredProcedureResult encapsulator = null;

            var caseSensitive = IsConnectedServerCaseSensitive(editor);
            var errorReporter = new RefactoringErrorReporter(editor, interactionService);
            var result = RunTask(ZalriLio.SqlPrompt.Engine.Refactor.AnalysisEngine.EncapsulateStoredProcedure(editor, caseSensitive, editor.Options.Engine, esp => encapsulator = esp, errorReporter));
            // The result is a flag set. The message is shown only when neither the Success nor the
            // Cancelled bit is set and the callback produced an encapsulator with an empty
            // selection.
            if ((result & (RunResults.Success | RunResults.Cancelled)) == 0
                && encapsulator != null && encapsulator.SelectionLength == 0)
            {
                MessageBox.Show("Cannot encapsulate as stored procedure because the selected text does not include any SQL statements.",
                                "Cannot Encapsulate as Stored Procedure",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                // In that case null is returned, just as it is when the callback never ran.
                encapsulator = null;
            }
            // Null means there is nothing to encapsulate. Callers must handle it.
            return encapsulator;
        }

        public static void SummarizeScript(IEditorWindow editor, IInteractionService interactionService, ICapabilityUsagePersister capabilityUsagePersister)
        {
            _usageReporter.ReportFeatureUsage(featureName: "summarizescript.invoked");

            var showUi = new ScriptSummary(editor,
                () =>
                {
                    ScriptSummaryNode root = null;
                    var startOffset = 0;
                    var errorReporter = new RefactoringErrorReporter(editor, interactionService);
                    var result = RunTask(ZalriLio.SqlPrompt.Engine.Refactor.AnalysisEngine.SummarizeScript(editor, (rootNode, startOffset2) =>
                    {
                        root = rootNode;
                        startOffset = startOffset2;
                    }, errorReporter));
                    // If the callback never ran, the summary has no nodes and an offset of 0.
                    return ((result, root?.Children ?? Enumerable.Empty<ScriptSummaryNode>(), startOffset));
                }
                ) { ScriptName = editor.ScriptName };
            // The window opens only when the first refresh reports success.
            if (showUi.RefreshNodes())
                showUi.Show();
        }

        public static void MarkUnusedVariables(IEditorWindow editor, IInteractionService interactionService, ICapabilityUsagePersister capabilityUsagePersister)
        {
            // Markers from an earlier run are removed first so that repeated runs do not stack
            // them.
            editor.RemoveMarkers<RefactorVariableMarker>();

            var caseSensitive = IsConnectedServerCaseSensitive(editor);
            var errorReporter = new RefactoringErrorReporter(editor, interactionService);
            RunTask(ZalriLio.SqlPrompt.Engine.Refactor.AnalysisEngine.FindUnusedVariables(editor, caseSensitive, result => ReportUnusedVariables(editor, result), errorReporter));
        }

        static bool IsConnectedServerCaseSensitive(IEditorWindow editor)
        {
            try
            {
                // Any failure to connect, open or query, including a NULL result that cannot be
                // cast to bool, ends in the catch below. The check then falls back to
                // case-insensitive.
                using (var connection = editor.ConnectionFactory.CreateConnection(editor.ConnectionProperties))
                {
                    connection.Open();
                    // CHARINDEX returns the 1-based position of '_CS_' in the collation name, or 0
                    // if it is absent. CONVERT to bit turns any nonzero position into 1, so a
                    // match at position 20 gives 1 (true) and no match gives 0 (false).
                    using (var command =
                        new SqlCommand(
                            "SELECT CONVERT(bit, CHARINDEX('_CS_', CAST(SERVERPROPERTY('Collation') AS nvarchar(100))))",
                            connection))
                    {
                        // SqlCommand.CommandTimeout is in seconds, so this allows up to 6000
                        // seconds for the query.
                        command.CommandTimeout = 6000;
                        return (bool)command.ExecuteScalar();
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.GetLogger().Warn(ex, "Unable to determine database case-sensitivity - defaulting to case-insensitive behaviour");
                return false;
            }
        }

        private static void ReportUnusedVariables(IEditorWindow editor, IEnumerable<UnusedVariableMarker> unusedVariables)
        {
            // The analysis may report from a worker thread. Marker and UI changes are re-run on
            // the editor's thread, and this call returns without doing them here.
            if (editor.InvokeRequired)
            {
                editor.Invoke(new Action<IEditorWindow, IEnumerable<UnusedVariableMarker>>(ReportUnusedVariables), editor, unusedVariables);
                return;
            }

            // The bounds start inverted so that the first marker sets both of them. If no marker
            // is added, they stay inverted and nothing is scrolled into view.
            var minIndex = CaretPosition.End;
            var maxIndex = CaretPosition.Beginning;
            var any = false;
            UnusedVariableMarker previous = null;
            // Sorting by Area and then Type puts markers with the same area next to each other.
            // The check below then keeps only the first one for each area, so a span is never
            // marked twice.
            foreach (var marker in unusedVariables.OrderBy(marker => marker.Area).ThenBy(marker => marker.Type))
            {
                if (previous != null && previous.Area.Equals(marker.Area))
                    continue;
                previous = marker;
                var refactorVariableMarker = new RefactorVariableMarker(marker);
                editor.AddMarker(refactorVariableMarker);
                any = true;
                if (marker.Area.Start < minIndex)
                    minIndex = marker.Area.Start;
                if (marker.Area.End > maxIndex)
                    maxIndex = marker.Area.End;
            }

            // Scrolls once to the span covering every marker, not to each marker in turn.
            if (minIndex < maxIndex)
                editor.EnsureVisible(new Selection(minIndex, maxIndex));
            if (!any)
                MessageBox.Show(text: "SQL Prompt could not find any unused variables in this script.", ProductInfo.ProductName, buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Information);
        }
    }
}
