/*
 * Runs a process from its start info and returns the exit code and output.
 */
using System.Diagnostics;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    internal interface IProcessRunner {
        (int exitCode, string output) RunProcess(ProcessStartInfo processStartInfo);
    }
}
