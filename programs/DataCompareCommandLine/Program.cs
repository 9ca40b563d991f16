// Start of the command-line data compare: parses the arguments of DataCompareCommandLine.xml
// and runs 074's CommandProcessor on them; the exit code is 022's ExitCode (074's CustomExitCodes
// for nothing to compare, 62, and identical data, 63).
using System;
using System.Runtime.CompilerServices;
using ZalriLio.Shared.Utils.CommandLine;
using CommandLineParser = ZalriLio.Shared.Utils.CommandLine.CommandLine;

[assembly: InternalsVisibleTo("Backend.Tests")]

namespace ZalriLio.SQLDataCompare.CommandLine
{
    internal static class Program
    {
        [STAThread]
        internal static int Main(string[] args)
        {
            try
            {
                Parameters parameters;
                using (var spec = typeof(Program).Assembly.GetManifestResourceStream("DataCompareCommandLine.xml"))
                    parameters = CommandLineParser.ParseCommandLine(spec, args, false, false);
                if (parameters == null)
                    return Environment.ExitCode;
                using (var processor = new CommandProcessor(parameters)) processor.Run();
            }
            catch (CommandLineException e)
            {
                Logger.FatalError(e.Message);
            }
            finally
            {
                CommandLineParser.Dispose();
            }
            return Environment.ExitCode;
        }
    }
}
