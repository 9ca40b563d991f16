/*
 * Holds either a fetched script or a failure message and passes whichever is present to the
 * matching callback.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public class ScriptFetchResult
    {
        public ScriptFetchResult(bool failed, string result)
        {
            if (failed)
                _failureMessage = result;
            else
                _script = result;
        }

        public void Handle(Action<string> success, Action<string> failure)
        {
            // A success built with a null script still goes to the failure callback, with a null
            // message.
            if (_script != null)
                success(_script);
            else
                failure(_failureMessage);
        }

        private readonly string _failureMessage;
        private readonly string _script;
    }
}
