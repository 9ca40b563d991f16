using System;

namespace DependencyViewer
{
    internal static class Start
    {
        [STAThread]
        private static void Main(string[] args)
        {
            global::App.Core.AppHost.Main(args);
        }
    }
}
