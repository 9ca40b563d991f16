/*
 * Creates a new Logger on each call, named after the component.
 */
namespace App.Core;

internal static class LogManager
{
    internal static Logger GetLogger(string componentName)
    {
        return new Logger(componentName);
    }
}
