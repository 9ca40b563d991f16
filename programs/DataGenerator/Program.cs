using System;

namespace DataGenerator
{
    internal static class Start
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ZalriLio.SQLDataGenerator.UI.Program.Main(args);
        }
    }
}
