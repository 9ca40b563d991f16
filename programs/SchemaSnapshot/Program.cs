// Start of the schema snapshot tool: parses the arguments of SchemaSnapshot.xml and runs
// 086's SnapperCommandProcessor on them.
using System;
using System.Runtime.CompilerServices;
using ZalriLio.Shared.Utils.CommandLine;
using CommandLineParser = ZalriLio.Shared.Utils.CommandLine.CommandLine;

[assembly: InternalsVisibleTo("Backend.Tests")]

namespace ZalriLio.DalbeBex.SQLSnapper
{
    internal static class Program
    {
        [STAThread]
        internal static int Main(string[] args)
        {
            try
            {
                Parameters parameters;
                using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaSnapshot.xml"))
                    parameters = CommandLineParser.ParseCommandLine(spec, args, false, false);
                if (parameters == null)
                    return Environment.ExitCode;
                using (var p = new SnapperCommandProcessor(parameters)) p.Run();
            }
            catch (ExecutionException e)
            {
                Logger.FatalError(e.Message);
            }
            return Environment.ExitCode;
        }
    }
}
