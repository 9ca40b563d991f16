using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Usage;

[assembly: InternalsVisibleTo("DataGenerator")]

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The data generator's start: the engine's controller, then its main window, which the dialogs
    /// it opens take as their owner; a project file named on the command line is opened in it.
    /// </summary>
    internal static class Program
    {
        internal static MainForm MainForm { get; private set; }

        internal static RegistryOptions RegistryOptions { get; } = new RegistryOptions();

        [STAThread]
        internal static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            EngineClass.DataGeneratorController = new DataGeneratorController(ApplicationOptions.Options,
                new SqlDataGeneratorUsageHelper("SQLDataGenerator", typeof(Program).Assembly.GetName().Version, "SQL Data Generator"));
            MainForm = new MainForm();
            if (args.Length > 0)
            {
                MainForm.Shown += delegate
                {
                    Controller.Engine = EngineClass.OpenProject(args[0]);
                    MainForm.ShowProject();
                };
            }
            try
            {
                Application.Run(MainForm);
            }
            finally
            {
                EngineClass.ClearDownController();
            }
        }
    }
}
