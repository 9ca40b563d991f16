using System;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace CompareTools
{
    /// <summary>
    /// This program has no source control system: nothing to connect to, and the scripts-folder page
    /// hides its source control box and links.
    /// </summary>
    internal sealed class NoSourceControl : ISourceControlIntegration
    {
        public bool IsConnectable => false;

        public bool UseSourceControl => false;

        public ISourceControlConnection Open() => throw new NotSupportedException("No source control system is set up.");

        public void Launch() => throw new NotSupportedException("No source control system is set up.");
    }
}
