using System;

namespace DataGenerator
{
    internal static class Start
    {
        [STAThread]
        private static void Main()
        {
            ZalriLio.SQLDataGenerator.UI.Program.Main();
        }
    }
}
