/*
 * Logs like ILogger, but the calls take no product name argument.
 */
namespace ZalriLio.DalbeBex.Engine.Log
{
    interface IProductLogger
    {
        void Log(LogLevel level, string component, string message);
    }
}
