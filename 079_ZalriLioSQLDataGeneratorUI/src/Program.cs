using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("DataGenerator")]

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The data generator's start: its main window, which the dialogs it opens take as their owner.
    /// </summary>
    internal static class Program
    {
        internal static MainForm MainForm { get; private set; }

        internal static RegistryOptions RegistryOptions { get; } = new RegistryOptions();

        [STAThread]
        internal static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm = new MainForm();
            Application.Run(MainForm);
        }
    }
}
