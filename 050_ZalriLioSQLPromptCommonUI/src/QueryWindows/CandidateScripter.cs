/*
 * Produces scripts for query windows. One method joins the alter scripts of several candidates,
 * and the other writes a drop script for each invalid object. Alter scripting failures of four
 * known kinds become an HTML error dialog and a null result, which the query window treats as
 * nothing to show.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors;
using ZalriLio.SqlPrompt.Engine.InvalidObjects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using System.Data.SqlClient;
using System.Text;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    public static class CandidateScripter
    {
        /// <summary>
        /// Scripts are appended one per line in enumeration order, and an empty sequence returns an
        /// empty string rather than null. On a handled exception, anything already built is
        /// discarded, the dialog is shown and null is returned. Any other exception type propagates
        /// to the caller.
        /// </summary>
        public static string ScriptCandidates(IEnumerable<IAlterCandidate> candidates)
        {
            string errorTitle = null;
            string errorMessage = null;
            var stringBuilder = new StringBuilder();
            try
            {
                foreach (var candidate in candidates)
                {
                    stringBuilder.AppendLine(candidate.GetAlterScript());
                }
                return stringBuilder.ToString();
            }
            catch (DecryptionDisabledException)
            {
                errorTitle = "Encrypted object cannot be scripted out";
                errorMessage =
                    "<p>The Decrypt encrypted objects option must be enabled to script out encrypted objects.</p>" +
                    "<p>To enable the option: in the SQL Prompt options, under Types of suggestion, select the Decrypt encrypted objects check box.</p>";
            }
            catch (DecryptionException)
            {
                errorTitle = "Encrypted object cannot be scripted out";
                errorMessage =
                    "<p>The object you selected to script out is encrypted; you do not have sufficient permissions to view encrypted objects.</p>";
            }
            catch (PermissionsException)
            {
                errorTitle = "Object cannot be scripted out";
                errorMessage =
                    "<p>You do not have sufficient permissions to script out the object you selected. You require VIEW_DEFINITION permission</p>";
            }
            catch (SqlException ex)
            {
                errorTitle = "Object cannot be scripted out";
                errorMessage =
                    "<p><b>An error occurred when trying to script out the selected object.</b></p>" +
                    $"<p>The server returned the following error:<br/><i><![CDATA[{ex.Message}]]></i></p>";
            }

            // Reached only after one of the handled exceptions has set the title and message; a
            // successful run returns from inside the try.
            ErrorMessageDialog.ShowHtmlFragmentErrorMessage(errorTitle, errorMessage);
            return null;
        }

        /// <summary>
        /// Builds one block per error: a -- comment holding its message, the object's drop script
        /// and a blank line. An error "Invalid column" on a view gives "-- Invalid column", then
        /// the view's drop script, then an empty line. An empty set of errors gives an empty
        /// string.
        /// </summary>
        public static string ScriptInvalidObjectDrop(IEnumerable<IObjectError> errors)
        {
            var stringBuilder = new StringBuilder();
            foreach (var error in errors)
            {
                stringBuilder.AppendLine($"-- {error.Message}");
                stringBuilder.AppendLine(error.Object.GetDropScript());
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }
}
