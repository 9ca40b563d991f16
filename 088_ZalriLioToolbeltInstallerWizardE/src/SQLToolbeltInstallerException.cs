/*
 * An exception type whose constructors pass a message, and optionally a cause, straight to
 * Exception.
 */
namespace ZalriLio.ToolbeltInstallerWizard.Engine
{
    using System;

    public class SQLToolbeltInstallerException : Exception
    {
        public SQLToolbeltInstallerException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// The cause becomes InnerException, so the original error stays reachable after wrapping.
        /// </summary>
        public SQLToolbeltInstallerException(String message, Exception e)
            : base(message, e)
        {
        }
    }
}
