using System;

namespace ZalriLio.SqlPrompt.Core.DateAndTime
{
    /// <summary>
    /// The current time, behind an interface so that timing code can be given a fixed clock.
    /// </summary>
    public interface IDateTimeProvider
    {
        DateTime UtcNow { get; }
    }

    /// <summary>
    /// The machine clock.
    /// </summary>
    public sealed class StandardDateTimeProvider : IDateTimeProvider
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}
