/*
 * Holds either a script or a failure message and passes it to the matching callback. Success is
 * decided by whether the script is non-null, so a non-failed result built with null goes to
 * failure with a null message.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public class ScriptFetchResult
    {
        private readonly string _failureMessage;
        private readonly string _script;

        public ScriptFetchResult(bool failed, string result)
        {
            if (failed)
                _failureMessage = result;
            else
                _script = result;
        }

        public void Handle(Action<string> success, Action<string> failure)
        {
            if (_script != null)
                success(_script);
            else
                failure(_failureMessage);
        }
    }
}
