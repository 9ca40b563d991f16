/*
 * Turns a candidate into a deferred fetch of its creation script. Nothing runs until the returned
 * function is called. Exceptions raised while fetching come back as a failed ScriptFetchResult
 * carrying an HTML message. Each expected exception type is logged and mapped to its own message.
 * Any other exception is also reported through the error UI. Every fetcher shares one static
 * script cache.
 */
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.UsageReporting;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using System;
using System.Data.SqlClient;
using System.Text;
using System.Web;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public static class ScriptFetcher
    {
        private static readonly ILog _logger = LogService.GetLogger();
        private static readonly ICreationScriptCache _creationScriptCache = new CreationScriptCache();

        public static Func<ScriptFetchResult> GetScriptFetcher(ICandidate candidate)
        {
            return () =>
            {
                try
                {
                    // The cast throws InvalidCastException for a candidate without a create
                    // script, and the final catch handles it as an unexpected error.
                    var result = ((ICandidateWithCreateScript)candidate).GetCreateScript(_creationScriptCache);
                    return new ScriptFetchResult(false, result);
                }
                catch (DecryptionDisabledException e)
                {
                    // Caught before DecryptionException. This template has no placeholders, so
                    // only the guidance text is shown, not the exception message.
                    _logger.Warn(e, "Unable to decrypt CreateScript for " + candidate.Name);
                    return Failure("<p>This object is encrypted.</p>\r\n" +
                             "<p>To view this object, select <b>Decrypt encrypted objects</b> in the SQL Prompt Options dialog box:</p>\r\n" +
                             "<ul><li>From the <b>SQL Prompt</b> menu, select <b>Options</b>. then " +
                             " go to the <b>Suggestions &gt; Types of Suggestion</b> page.</li></ul>", candidate.Name, e);
                }
                catch (DecryptionException e)
                {
                    // Logged as an error rather than a warning; {1} shows the encoded exception
                    // message in italics.
                    _logger.Error(e, "Unable to decrypt CreateScript for " + candidate.Name);
                    return Failure("<p>This object is encrypted. </p>" +
                             "<p>You do not have permissions to decrypt this object.</p>" +
                             "<p><i>{1}</i></p>", candidate.Name, e);
                }
                catch(PermissionsException e)
                {
                    _logger.Warn(e, "Unable to obtain CreateScript for " + candidate.Name);
                    return Failure("<p>Unable to display the definition of this object.</p>" +
                             "<p>Reason: {1}</p>", candidate.Name, e);
                }
                catch (MissingObjectException e)
                {
                    _logger.Warn(e, "Unable to obtain CreateScript for " + candidate.Name);
                    // Plain text with no markup and no placeholders.
                    return Failure("This object cannot be scripted out because it does not exist in the database.", candidate.Name, e);
                }
                catch (SqlException e)
                {
                    _logger.Warn(e, "Unable to obtain CreateScript for " + candidate.Name);
                    return Failure("<p>Unable to display the definition of this object.</p>" +
                             "<p>The server returned the following error:<br/><i>{1}</i></p>", candidate.Name, e);
                }
                catch (InvalidOperationException e)
                {
                    _logger.Warn(e, "Unable to obtain CreateScript for " + candidate.Name);
                    return Failure("<p>Unable to display the definition of this object.</p>" +
                             "<p>Reason: {1}</p>", candidate.Name, e);
                }
                catch (Exception e)
                {
                    // Only unexpected exceptions reach the error-reporting UI; every case above is
                    // just logged.
                    ErrorReporterWithUI.ShowError(e);
                    _logger.Error(e, "Unable to obtain CreateScript for " + candidate.Name);
                    return Failure("<p>Unable to display the definition of this object.</p>" +
                             "<p>Reason: {1}</p>", candidate.Name, e);
                }
            };
        }

        private static ScriptFetchResult Failure(string message, string candidateName, Exception exception)
        {
        	// Placeholder {0} is the candidate name and {1} the encoded exception message; the
        	// templates above use only {1}.
        	return new ScriptFetchResult(true, string.Format(message, candidateName, HtmlEncode(exception.Message)));
        }
        
        private static string HtmlEncode(string message)
        {
            // The capacity allows about 10% growth. HttpUtility.HtmlEncode escapes markup
            // characters such as '<' to '&lt;'. The loop then turns any character still above 127
            // into a decimal entity, so the output is all ASCII.
            StringBuilder stringBuilder = new StringBuilder((int)(message.Length * 1.1));
            string encodedString = HttpUtility.HtmlEncode(message);
            foreach (char t in encodedString)
            {
                // For example 'é' (233) becomes "&#233;".
                if (t > 127)
                {
                    stringBuilder.AppendFormat("&#{0};", (int)t);
                }
                else
                {
                    stringBuilder.Append(t);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
