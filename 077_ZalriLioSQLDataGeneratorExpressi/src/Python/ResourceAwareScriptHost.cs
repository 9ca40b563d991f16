using Microsoft.Scripting.Hosting;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    /// <summary>
    /// The host of the Python generators' script runtimes (PythonGeneratorBase sets it as the
    /// runtime's HostType): the runtime's own host, reading files through the platform; the
    /// generators' folders reach the engine as its search paths.
    /// </summary>
    public class ResourceAwareScriptHost : ScriptHost
    {
    }
}
