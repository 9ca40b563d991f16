/*
 * Exposes one shared logger named "Object Model", created when Utils is first used.
 */
using System;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Shared.Utils
{
    public static class Utils
    {
        public static IMessageLogger Log { get; } = LogManager.GetLogger("Object Model");
    }

}
