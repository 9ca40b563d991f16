using System;

namespace ZalriLio.Shared.Utils.Logging
{
    /// <summary>
    /// Level is a flags mask. A message is written when its level is among the flags set.
    /// </summary>
    public interface ILogger : IDisposable
    {
        LogLevel Level { get; set; }
        void Log(LogLevel level, string productName, string component, string message);
    }
}
