using System;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl
{
    /// <summary>
    /// Making a deployment script failed; the inner exception says why (written from the callers).
    /// </summary>
    public class SocGenerateDeploymentScriptException : Exception
    {
        public SocGenerateDeploymentScriptException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
