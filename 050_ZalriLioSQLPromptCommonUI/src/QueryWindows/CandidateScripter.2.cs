/*
 * Produces script text for query windows. One method joins the alter scripts of several
 * candidates; the other builds drop scripts for invalid objects, each preceded by its error
 * message as a comment line. When scripting candidates fails with one of four known errors, an
 * error dialog explains why and null is returned, which the query window code treats as nothing to
 * open.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using ZalriLio.InvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    public static class CandidateScripter
    {
        public static string ScriptCandidates(IEnumerable<IAlterCandidate> candidates)
        {
            string titleText = null;
            string message = null;

            var builder = new StringBuilder();
            // Exceptions other than the four caught below propagate to the caller. A failure on
            // any candidate discards the scripts already built for earlier ones.
            try
            {
                foreach (var candidate in candidates)
                {
                    builder.AppendLine(candidate.GetAlterScript());
                }
                return builder.ToString();
            }
            catch (DecryptionDisabledException)
            {
                titleText = "Encrypted object cannot be scripted out";
                message = "<p>The Decrypt encrypted objects option must be enabled to script out encrypted objects.</p>"
                          + "<p>To enable the option: in the SQL Prompt options, under Types of suggestion, select the Decrypt encrypted objects check box.</p>";
            }
            catch (DecryptionException)
            {
                titleText = "Encrypted object cannot be scripted out";
                message =
                    "<p>The object you selected to script out is encrypted; you do not have sufficient permissions to view encrypted objects.</p>";
            }
            catch (PermissionsException)
            {
                titleText = "Object cannot be scripted out";
                message =
                    "<p>You do not have sufficient permissions to script out the object you selected. You require VIEW_DEFINITION permission</p>";
            }
            catch (SqlException e)
            {
                titleText = "Object cannot be scripted out";
                // The server's message goes inside a CDATA section so its characters are not read
                // as markup in the HTML fragment.
                message = String.Format(
                    "<p><b>An error occurred when trying to script out the selected object.</b></p>"
                    + "<p>The server returned the following error:<br/><i><![CDATA[{0}]]></i></p>", e.Message);
            }
            // Reached only after a catch, because the try returns on success; the title and
            // message set in that catch are shown here.
            ErrorMessageDialog.ShowHtmlFragmentErrorMessage(titleText, message);

            return null;
        }

        public static string ScriptInvalidObjectDrop(IEnumerable<IObjectError> errors)
        {
            var builder = new StringBuilder();

            foreach (var error in errors)
            {
                // Each error adds a comment line, the object's drop script and a blank line. For
                // example, the message Invalid column becomes the line "-- Invalid column". No
                // errors give an empty string.
                builder.AppendLine("-- " + error.Message);
                builder.AppendLine(error.Object.GetDropScript());
                builder.AppendLine();
            }

            return builder.ToString();
        }
    }
}
