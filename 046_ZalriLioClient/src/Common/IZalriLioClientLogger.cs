using System;

namespace Zalrilio.Client.Common
{
    /// <summary>
    /// The log the client shims write to; the host decides where each level goes.
    /// </summary>
    public interface IZalriLioClientLogger
    {
        void Info(string message);

        void Warn(string message);

        void Warn(string message, Exception exception);

        void Error(string message);

        void Error(string message, Exception exception);
    }
}
