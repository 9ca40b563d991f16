using System.IO;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The application's state shared by its windows: the open project's engine, and the help file
    /// beside the program.
    /// </summary>
    internal static class Controller
    {
        /// <summary>The open project, or null while none is open.</summary>
        public static EngineClass Engine { get; set; }

        private static string HelpFile
        {
            get { return Path.Combine(Application.StartupPath, "SQLDataGenerator.chm"); }
        }

        /// <summary>
        /// Opens the help file at a topic; -1 opens its contents.
        /// </summary>
        public static void ShowHelpContents(int topicId)
        {
            if (topicId < 0)
            {
                Help.ShowHelp(Program.MainForm, HelpFile, HelpNavigator.TableOfContents);
            }
            else
            {
                Help.ShowHelp(Program.MainForm, HelpFile, HelpNavigator.TopicId, topicId.ToString());
            }
        }
    }
}
