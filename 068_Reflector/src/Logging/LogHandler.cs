/*
 * Callback that receives one log message string and returns nothing.
 */
namespace Logging
{
    internal delegate void LogHandler(string s);
}
