using System;

namespace ZalriLio.Shared.Utils.Logging
{
    // Note: only append values here. Adding new values in the middle will change the numeric value
    // of values after the new one, so existing code will do the wrong thing
    [Flags]
    public enum LogLevel : byte
    {
        None        = 0,
        /// <summary>
        /// Each level is a single bit, so levels can be combined and tested with bitwise AND. Fatal
        /// at 64 is the highest bit used that still fits in a byte.
        /// </summary>
        Verbose     = 1 << 0,
        Debug       = 1 << 1,
        Trace       = 1 << 2,
        Information = 1 << 3,
        Warning     = 1 << 4,
        Error       = 1 << 5,
        Fatal       = 1 << 6,
        
        /// <summary>
        /// Default is everything except Verbose: 2+4+8+16+32+64 = 126.
        /// </summary>
        Default     = Debug | Trace | Information | Warning | Error | Fatal,
        /// <summary>
        /// All is 127, every defined bit.
        /// </summary>
        All         = Verbose | Debug | Trace | Information | Warning | Error | Fatal,
        /// <summary>
        /// Serious is 16+32+64 = 112.
        /// </summary>
        Serious     = Warning | Error | Fatal
    }
}
