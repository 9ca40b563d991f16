/*
 * Builds the title and body of an error report for a batch of refactoring actions from the failed,
 * successful and skipped action lists plus script parsing error markers. The constructor keeps the
 * first non-null exception among the failed actions, and Message uses it for both the database or
 * memory message and the "Exception:" section. Sections are appended in a fixed order to one
 * StringBuilder. When a single action ran and failed, the title names it and the per-action lists
 * and options note are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.SQLPrompt.CommonUI.Text;
using ZalriLio.SQLPrompt.CommonUI.Utils.Inlines;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata.Exceptions;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
    internal class ErrorMessageWriter
    {
        private readonly IEnumerable<FailedRefactoring> _failedRefactorings;
        private readonly IEnumerable<IErrorMarker> _errorMarkers;
        private readonly IEnumerable<string> _successfulRefactorings;
        private readonly IEnumerable<string> _skippedRefactorings;
        private readonly Exception _exception;

        public ErrorMessageWriter(IEnumerable<FailedRefactoring> failedRefactorings,
            IEnumerable<IErrorMarker> errorMarkers, IEnumerable<string> successfulRefactorings,
            IEnumerable<string> skippedRefactorings)
        {
            _failedRefactorings = failedRefactorings;
            _errorMarkers = errorMarkers;
            _successfulRefactorings = successfulRefactorings;
            _skippedRefactorings = skippedRefactorings;
            // Stays null when no failed action carries an exception, for example when every
            // failure came from parsing errors; the exception sections then skip themselves.
            _exception = _failedRefactorings.Select(failedRefactoring => failedRefactoring.Errors.Exception)
                .FirstOrDefault(exception => exception != null);
        }

        public string Title()
        {
            // First() runs only when exactly one failed entry exists; three failures with nothing
            // successful or skipped get the generic title instead.
            return SingleRefactoringRanAndFailed()
                ? $"Error in '{_failedRefactorings.First().Name}'"
                : "Could not run all refactoring actions";
        }

        public string Message()
        {
            var builder = new StringBuilder();

            AppendMessageForExternalException(builder);
            AppendExceptionInfo(builder);
            AppendParsingErrorsInfo(builder);

            // For a lone failure the title already names the action, so only the exception and
            // parsing sections are written.
            if (!SingleRefactoringRanAndFailed())
            {
                AppendFailedRefactoringsInfo(builder);
                AppendRefactoringsInfo(builder, "Successful refactorings", _successfulRefactorings);
                AppendRefactoringsInfo(builder, "Skipped refactorings", _skippedRefactorings);
                AppendOptionsInfo(builder);
            }

            return builder.ToString();
        }

        private void AppendMessageForExternalException(StringBuilder builder)
        {
            // Exception types not matched below leave this empty, so nothing is appended and the
            // builder length stays zero for the next spacing check.
            var externalMessage = "";

            switch (_exception)
            {
                case NoDefinitionException noDefinitionException:
                {
                    var procedureName = noDefinitionException.ProcedureName;
                    externalMessage = string.Format(ErrorMessages.NoProcedureDefinition, procedureName);
                    break;
                }
                case CouldNotConnectToDatabaseException couldNotConnectToDatabaseException:
                {
                    externalMessage = string.Format(ErrorMessages.FailedOperationCouldNotConnectToDatabase,
                        couldNotConnectToDatabaseException.Database, couldNotConnectToDatabaseException.Server);
                    break;
                }
                case OutOfMemoryException _:
                    externalMessage = ErrorMessages.FailedOperationTooBig;
                    break;
            }

            builder.Append(externalMessage);
        }

        private void AppendExceptionInfo(StringBuilder builder)
        {
            if (_exception == null)
                return;

            AppendSpacingForNewSection(builder);
            builder.AppendInTags("Exception:", InlineTags.Bold).Append(" ").Append(_exception.Message);
        }

        private void AppendParsingErrorsInfo(StringBuilder builder)
        {
            if (!_errorMarkers.Any())
                return;

            AppendSpacingForNewSection(builder);

            // The header carries the marker count, e.g. "Script parsing errors (2):", and each
            // marker then goes on its own line.
            builder.AppendInTags($"Script parsing errors ({_errorMarkers.Count()}):", InlineTags.Bold);
            foreach (var errorMarker in _errorMarkers)
            {
                builder.AppendLine();
                var oneBasedPosition = TransformToOneBasedPosition(errorMarker.Area.Start);
                builder.AppendFormat("Ln: {1} Col: {2} - {0}", errorMarker.Message, oneBasedPosition.Line,
                    oneBasedPosition.Column);
            }
        }

        private void AppendFailedRefactoringsInfo(StringBuilder builder)
        {
            AppendSpacingForNewSection(builder);

            builder.AppendInTags("Failed refactorings:", InlineTags.Bold);
            foreach (var failedRefactoring in _failedRefactorings)
            {
                builder.AppendLine().AppendInTags(failedRefactoring.Name, InlineTags.Italic);
                // Each action is tagged from its own exception field, so several failures with
                // exceptions all show "(Exception)" although only the first message appears above.
                if (failedRefactoring.Errors.Exception != null)
                    builder.Append(" (Exception)");
                else
                    builder.Append(" (Script parsing errors)");
            }
        }

        private static void AppendRefactoringsInfo(StringBuilder builder, string header, IEnumerable<string> refactorings)
        {
            // An empty list writes no header at all.
            if (!refactorings.Any())
                return;

            AppendSpacingForNewSection(builder);
            builder.AppendInTags($"{header}:", InlineTags.Bold);
            foreach (var refactoring in refactorings)
                builder.AppendLine().AppendInTags(refactoring, InlineTags.Italic);
        }

        private void AppendOptionsInfo(StringBuilder builder)
        {
            // Unlike the list sections, this note is written on every multi-action report,
            // whatever the lists contain.
            AppendSpacingForNewSection(builder);
            builder.AppendInTags("Note:", InlineTags.Italic).Append(" You can choose the ")
                .AppendInTags("[refactoring actions](" + URLResources.SqlPromptFormattingActions + ")",
                    InlineTags.Hyperlink).Append(" you want SQL Prompt to perform when formatting from ")
                .AppendInTags("SQL Prompt > Options > Format > Styles", InlineTags.Bold).Append(".");
        }

        private static void AppendSpacingForNewSection(StringBuilder builder)
        {
            // Two line breaks give one blank line, added only after earlier text, so the first
            // section starts without leading blank lines.
            if (builder.Length != 0)
                builder.AppendLine().AppendLine();
        }
        
        private bool SingleRefactoringRanAndFailed()
        {
            // Zero failures also yields false, giving the generic title.
            return _failedRefactorings.Count() == 1 && !_successfulRefactorings.Any() &&
                   !_skippedRefactorings.Any();
        }
        
        private static CaretPosition TransformToOneBasedPosition(CaretPosition zeroBasedPosition)
        {
            return new CaretPosition(zeroBasedPosition.Line + 1, zeroBasedPosition.Column + 1);
        }
    }
}
