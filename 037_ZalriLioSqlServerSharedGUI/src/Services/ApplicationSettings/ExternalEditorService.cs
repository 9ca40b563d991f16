/*
 * Keeps the user's choice of external SQL editor and starts that editor on a script. The
 * constructor builds one ExternalEditor per SSMS version from located install folders, plus one
 * custom editor from stored settings. The choice itself is stored as an integer that the two Map
 * methods turn to and from an editor. GetExternalEditor falls back when the chosen program is
 * missing, and LaunchExternalEditor builds a command line through GetArguments. SetExternalEditor
 * writes the choice back and, for a custom editor, also writes its path and arguments.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings
{
    public class ExternalEditorService : IExternalEditorService
    {
        private const string Ssms18Name = "SQL Server Management Studio 18";
        private const string Ssms2017Name = "SQL Server 2017 Management Studio";
        private const string Ssms2016Name = "SQL Server 2016 Management Studio";
        private const string Ssms2014Name = "SQL Server 2014 Management Studio";
        private const string Ssms2012Name = "SQL Server 2012 Management Studio";
        private const string Ssms2008Name = "SQL Server 2008 Management Studio";
        private const string CustomEditorName = "Custom editor";
        private readonly StringSetting m_CustomExecutableArguments;
        private readonly StringSetting m_CustomExecutablePath;
        /// <summary>
        /// Stored choice of editor as a number; MapRegValueToExternalEditor decides which number
        /// picks which editor.
        /// </summary>
        private readonly IntSetting m_SelectedExternalEditorRegistry;
        private readonly ExternalEditor m_Ssms2008;
        private readonly ExternalEditor m_Ssms2012;
        private readonly ExternalEditor m_Ssms2014;
        private readonly ExternalEditor m_Ssms2016;
        private readonly ExternalEditor m_Ssms2017;
        private readonly ExternalEditor m_Ssms18;
        /// <summary>
        /// Not readonly because SetExternalEditor replaces it when the user picks a user-defined
        /// editor.
        /// </summary>
        private ExternalEditor m_CustomEditor;

        public ExternalEditorService(ISqlEditorPathLocator sqlEditorPathLocator,
            IApplicationDetailsService applicationDetails)
        {
            var registryPath = applicationDetails.GetRegistryKey("SQLViewer");
            // The default 5 maps to SSMS 2014 through MapRegValueToExternalEditor.
            m_SelectedExternalEditorRegistry = new IntSetting(registryPath, "ViewerType", 5);
            m_CustomExecutablePath = new StringSetting(registryPath, "UserProg", @"C:\Windows\System32\notepad.exe");
            // The default template wraps the script path in quotes, since GetArguments swaps %SF%
            // for the file name.
            m_CustomExecutableArguments = new StringSetting(registryPath, "UserArgs", @"""%SF%""");

            // SSMS 18 is built with supportsPassword false, so GetArguments never adds -P for it.
            m_Ssms18 = ExternalEditor.Ssms(Ssms18Name, sqlEditorPathLocator.GetManagementStudio18Path(), "Ssms.exe", false);
            m_Ssms2017 = ExternalEditor.Ssms(Ssms2017Name, sqlEditorPathLocator.GetManagementStudio2017Path(), "Ssms.exe", true);
            m_Ssms2016 = ExternalEditor.Ssms(Ssms2016Name, sqlEditorPathLocator.GetManagementStudio2016Path(), "Ssms.exe", true);
            m_Ssms2014 = ExternalEditor.Ssms(Ssms2014Name, sqlEditorPathLocator.GetManagementStudio2014Path(), "Ssms.exe", true);
            m_Ssms2012 = ExternalEditor.Ssms(Ssms2012Name, sqlEditorPathLocator.GetManagementStudio2012Path(), "Ssms.exe", true);
            m_Ssms2008 = ExternalEditor.Ssms(Ssms2008Name, sqlEditorPathLocator.GetManagementStudio2008Path(), "Ssms.exe", true);
            // Built from the stored path and template; if that path does not exist, Available is
            // false but the editor still counts as user-defined.
            m_CustomEditor = ExternalEditor.CustomEditor(CustomEditorName, m_CustomExecutablePath.Value,
                m_CustomExecutableArguments.Value);
        }

        public IExternalEditor GetExternalEditor()
        {
            var editor = MapRegValueToExternalEditor(m_SelectedExternalEditorRegistry.Value);
            // The custom editor is last in the list and always UserDefined, so First always finds
            // a match. At worst it returns the custom editor with a missing program, which
            // LaunchExternalEditor then skips.
            if (!editor.Available)
                return GetPossibleExternalEditors().First(x => x.Available || x.UserDefined);
            return editor;
        }

        public void SetExternalEditor(IExternalEditor externalEditor)
        {
            // Stored by Name, so an editor whose Name matches none of the constants is saved as 8.
            m_SelectedExternalEditorRegistry.Value = MapExternalEditorToRegValue(externalEditor);

            if (externalEditor.UserDefined)
            {
                // A fresh object re-runs the File.Exists check against the new path.
                m_CustomEditor =
                    ExternalEditor.CustomEditor(CustomEditorName, externalEditor.Path, externalEditor.Arguments);
                m_CustomExecutablePath.Value = externalEditor.Path;
                m_CustomExecutableArguments.Value = externalEditor.Arguments;
            }
        }

        public IEnumerable<IExternalEditor> GetPossibleExternalEditors()
        {
            // Newest SSMS comes first and the custom editor last, and GetExternalEditor's fallback
            // depends on this order.
            var externalEditors = new List<IExternalEditor>
            {
                m_Ssms18,
                m_Ssms2017,
                m_Ssms2016,
                m_Ssms2014,
                m_Ssms2012,
                m_Ssms2008,
                m_CustomEditor
            };
            return externalEditors;
        }

        public void LaunchExternalEditor(IDataSource target, string filename)
        {
            var editor = GetExternalEditor();
            // Returns with no error or message when even the fallback editor's program is missing.
            if (!editor.Available)
                return;

            using (var editorProcess = new Process
            {
                StartInfo =
                {
                    Arguments = GetArguments(editor, target, filename),
                    FileName = editor.Path,
                    UseShellExecute = true
                }
            })
            {
                editorProcess.Start();
            }
        }

        public void LaunchExplorer(string folder)
        {
            try
            {
                // Any exception, such as for a folder that does not exist, is shown in a message
                // box instead of propagating to the caller.
                Process.Start(folder);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Error showing folder", MessageBoxButton.OK);
            }
        }

        [DoNotCaptureVariables]
        private string GetArguments(IExternalEditor editor, IDataSource target, string filename)
        {
            var argumentsBuilder = new StringBuilder();
            // Only live database sources get server, database and login arguments. Any other
            // source gets just the quoted file name for every editor, so a custom template is not
            // used there.
            if (target is ZalriLio.DalbeBex.Engine.LiveDatabaseSource liveDataSource)
            {
                var databaseSource = liveDataSource;
                if (editor.UserDefined)
                {
                    // Each placeholder is replaced in turn and a null value becomes empty.
                    // Example: the template "%SF%" -S %SN% with file C:\x.sql and server S1 gives
                    // "C:\x.sql" -S S1.
                    var argumentString = editor.Arguments;
                    argumentString = argumentString.Replace("%DN%", databaseSource.DatabaseName ?? "");
                    argumentString = argumentString.Replace("%SN%", databaseSource.ServerName ?? "");
                    argumentString = argumentString.Replace("%SF%", filename ?? "");
                    argumentString = argumentString.Replace("%UN%", databaseSource.UserName ?? "");
                    argumentString = argumentString.Replace("%P%", databaseSource.Password ?? "");
                    argumentsBuilder.Append(argumentString);
                }
                else
                {
                    // Builds the SSMS command line: -S server and -d database, then -E for
                    // integrated security, or -U user with -P only when the editor supports
                    // passwords, and the quoted file last. Example: server S1, database D1,
                    // integrated security and file a.sql give -S "S1" -d "D1" -E "a.sql".
                    argumentsBuilder.Append("-S \"" + EscapeQuotes(databaseSource.ServerName) + "\" -d \"" +
                                            EscapeQuotes(databaseSource.DatabaseName) + "\"");
                    if (databaseSource.IntegratedSecurity)
                    {
                        argumentsBuilder.Append(" -E");
                    }
                    else
                    {
                        argumentsBuilder.Append(" -U \"" + EscapeQuotes(databaseSource.UserName) + "\"");
                        if (editor.SupportsPassword)
                            argumentsBuilder.Append(" -P \"" + EscapeQuotes(databaseSource.Password) + "\"");
                    }

                    argumentsBuilder.Append(" \"" + EscapeQuotes(filename) + "\"");
                }
            }
            else
                argumentsBuilder.Append("\"" + EscapeQuotes(filename) + "\"");
            return argumentsBuilder.ToString();
        }

        /// <summary>
        /// Puts a backslash before each double quote, so a"b becomes a\"b and stays inside its
        /// surrounding quotes. Null stays null, which adds nothing when concatenated.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value?.Replace("\"", "\\\"");
        }

        private IExternalEditor MapRegValueToExternalEditor(int registryValue)
        {
            // The numbers 2 to 8 each pick one editor; any other stored number, including 0 and 1,
            // falls back to SSMS 18.
            switch (registryValue)
            {
                case 2:
                    return m_CustomEditor;
                case 3:
                    return m_Ssms2008;
                case 4:
                    return m_Ssms2012;
                case 5:
                    return m_Ssms2014;
                case 6:
                    return m_Ssms2016;
                case 7:
                    return m_Ssms2017;
                case 8:
                    return m_Ssms18;
                default:
                    return m_Ssms18;
            }
        }

        private int MapExternalEditorToRegValue(IExternalEditor externalEditor)
        {
            // Works as the inverse of MapRegValueToExternalEditor, matching on the display Name
            // constants.
            switch (externalEditor.Name)
            {
                case CustomEditorName:
                    return 2;
                case Ssms2008Name:
                    return 3;
                case Ssms2012Name:
                    return 4;
                case Ssms2014Name:
                    return 5;
                case Ssms2016Name:
                    return 6;
                case Ssms2017Name:
                    return 7;
                case Ssms18Name:
                    return 8;
                default:
                    return 8;
            }
        }
    }
}
