/*
 * Builds deferred jobs that fetch a candidate object's creation script and turn every outcome into
 * a ScriptFetchResult, so no exception escapes. Each job casts the candidate to
 * ICandidateWithCreateScript and asks it for the script, using one cache shared by all jobs. Known
 * failures are logged and mapped to a template from CacheErrorMessages, and anything else is also
 * reported through ErrorReporter. Failure text is the template formatted with the candidate name
 * and the exception message, HTML-encoded with non-ASCII characters written as numeric references.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using log4net;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public static class ScriptFetcher
    {
        private static readonly ILog s_Logger = LogService.GetLogger(typeof(ScriptFetcher));
        /// <summary>
        /// Static, so every delegate this class returns reads and fills the same cache.
        /// </summary>
        private static readonly ICreationScriptCache s_CreationScriptCache = new CreationScriptCache();

        public static Func<ScriptFetchResult> GetScriptFetcher(ICandidate candidate)
        {
            // Nothing runs until the returned delegate is invoked, and each invocation asks the
            // candidate again.
            return delegate
            {
                try
                {
                    // A candidate that does not implement ICandidateWithCreateScript throws
                    // InvalidCastException here, which is caught by the final catch.
                    var createScript = ((ICandidateWithCreateScript)candidate).GetCreateScript(s_CreationScriptCache);
                    return new ScriptFetchResult(failed: false, createScript);
                }
                catch (DecryptionDisabledException exception)
                {
                    s_Logger.Warn($"Unable to decrypt CreateScript for {candidate.Name}", exception);
                    return Failure(CacheErrorMessages.EncryptionDisabledScriptError, candidate.Name, exception);
                }
                catch (DecryptionException decryptionException)
                {
                    // Decryption failures are logged at Error level, while the other known
                    // failures below log at Warn.
                    s_Logger.Error($"Unable to decrypt CreateScript for {candidate.Name}",
                        decryptionException);
                    return Failure(CacheErrorMessages.ScriptDecryptionFailedError, candidate.Name,
                        decryptionException);
                }
                catch (PermissionsException exception)
                {
                    s_Logger.Warn($"Unable to obtain CreateScript for {candidate.Name}", exception);
                    return Failure(CacheErrorMessages.ScriptFailedError, candidate.Name, exception);
                }
                catch (MissingObjectException exception)
                {
                    s_Logger.Warn($"Unable to obtain CreateScript for {candidate.Name}", exception);
                    return Failure(CacheErrorMessages.MissingObjectError, candidate.Name, exception);
                }
                catch (SqlException exception)
                {
                    s_Logger.Warn($"Unable to obtain CreateScript for {candidate.Name}", exception);
                    return Failure(CacheErrorMessages.ScriptSqlError, candidate.Name, exception);
                }
                catch (InvalidOperationException exception)
                {
                    s_Logger.Warn($"Unable to obtain CreateScript for {candidate.Name}", exception);
                    return Failure(CacheErrorMessages.ScriptFailedError, candidate.Name, exception);
                }
                catch (Exception exception)
                {
                    // Only this last catch also shows the error through ErrorReporter before
                    // logging and returning a failure.
                    ErrorReporter.ShowError(exception);
                    s_Logger.Error($"Unable to obtain CreateScript for {candidate.Name}", exception);
                    return Failure(CacheErrorMessages.ScriptFailedError, candidate.Name, exception);
                }
            };
        }

        private static ScriptFetchResult Failure(string message, string candidateName, Exception exception)
        {
            // The candidate name fills format argument 0 and the encoded exception message fills
            // argument 1.
            return new ScriptFetchResult(failed: true,
                string.Format(message, candidateName, HtmlEncode(exception.Message)));
        }

        private static string HtmlEncode(string message)
        {
            // Sized 10% above the input only as a starting capacity; the builder grows if the
            // encoded text is longer.
            var sb = new StringBuilder((int)(message.Length * 1.1));

            var encodedMessage = HttpUtility.HtmlEncode(message);
            for (var index = 0; index < encodedMessage.Length; index++)
            {
                var item = encodedMessage[index];
                // Each character above 127 becomes a decimal reference, for example 'é' (233)
                // becomes "&#233;", so the returned text is ASCII only.
                if (item > 127)
                    sb.AppendFormat("&#{0};", (int)item);
                else
                    sb.Append(item);
            }

            return sb.ToString();
        }
    }
}
