using System;

namespace Profiler
{
    internal static class Start
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ProjectLoader.Main(args);
        }
    }
}
