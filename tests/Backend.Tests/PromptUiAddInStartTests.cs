using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Xunit;
using ZalriLio.SQLPrompt.SSMSUI;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace Backend.Tests
{
    /// <summary>
    /// The add-in starting in its host (010's Connect over 019's BaseConnect), with a
    /// stand-in automation object whose document windows hold query editors.
    /// </summary>
    public class PromptUiAddInStartTests
    {
        // Answers every call of an interface (and of the others it may be cast to) through one function.
        sealed class Fake : RealProxy, IRemotingTypeInfo
        {
            readonly Func<string, object[], object> m_Answer;
            readonly Type[] m_Types;
            Fake(Type type, Func<string, object[], object> answer, Type[] others) : base(type) { m_Answer = answer; m_Types = others.Concat(new[] { type }).ToArray(); }
            public static object Of(Type type, Func<string, object[], object> answer, params Type[] others) => new Fake(type, answer, others).GetTransparentProxy();
            public static T Of<T>(Func<string, object[], object> answer, params Type[] others) => (T)Of(typeof(T), answer, others);
            public string TypeName { get; set; }
            public bool CanCastTo(Type fromType, object o) => m_Types.Any(fromType.IsAssignableFrom);
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args.ToArray();
                return new ReturnMessage(m_Answer(call.MethodName, args), args, args.Length, call.LogicalCallContext, call);
            }
        }

        public sealed class QueryDocument { public object Connection { get; set; } }

        public sealed class QueryConnection
        {
            public string ServerName => "(local)";
            public NameValueCollection AdvancedOptions { get; } = new NameValueCollection { { "DATABASE", "Sales" } };
            public string UserName => "";
            public string Password => "";
            public int AuthenticationType => 0;
        }

        static IVsWindowFrame QueryWindow(Guid language, object docData)
        {
            var buffer = Fake.Of<IVsTextLines>((name, a) => { a[0] = language; return 0; });
            var view = Fake.Of<IVsTextView>((name, a) => { a[0] = buffer; return 0; }, typeof(IVsWindowPane));
            return Fake.Of<IVsWindowFrame>((name, a) => { a[1] = (int)a[0] == (int)__VSFPROPID.VSFPROPID_DocView ? view : docData; return 0; });
        }

        static readonly Guid Sql = new Guid("9ead5e55-b4c2-4d9f-a5e7-24cd72f9b2ac"), Basic = new Guid("e34acdc0-baae-11d0-88bf-00a0c9110049");

        // The host's automation object: its document windows, documents, and the language services by name.
        static object Dte(IVsWindowFrame[] frames, EnvDTE.Documents documents)
        {
            var shell = Fake.Of<IVsUIShell>((name, a) =>
            {
                var next = 0;
                a[0] = Fake.Of<IEnumWindowFrames>((n, b) =>
                {
                    var fetched = next < frames.Length ? 1u : 0u;
                    if (fetched == 1) ((IVsWindowFrame[])b[1])[0] = frames[next++];
                    b[2] = fetched;
                    return fetched == 1 ? 0 : 1;
                });
                return 0;
            });
            var mainWindow = Fake.Of<EnvDTE.Window>((name, a) => IntPtr.Zero);
            return Fake.Of(typeof(Connect).Assembly.GetType("EnvDTE80.DTE2"), (name, a) =>
            {
                if (name == "get_MainWindow") return mainWindow;
                if (name == "get_Documents") return documents;
                var sid = (Guid)a[0];
                var language = Fake.Of<IVsLanguageInfo>((n, b) => { b[0] = sid == Sql ? "SQL" : "Basic"; return 0; });
                a[2] = sid == typeof(SVsUIShell).GUID ? Marshal.GetIUnknownForObject(shell) : sid == Sql || sid == Basic ? Marshal.GetIUnknownForObject(language) : IntPtr.Zero;
                return 0;
            }, typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
        }

        [Fact]
        public void TheAddInStartsWithItsMenuAndAnEditorWindowForEachSqlQueryWindowOnly()
        {
            var frames = new[]
            {
                QueryWindow(Sql, new QueryDocument { Connection = new QueryConnection() }),
                QueryWindow(Sql, null),                 // a query window not connected yet
                QueryWindow(Basic, null)       // a text editor of another language: no editor window
            };
            var closed = new List<string>();
            var saved = Fake.Of<EnvDTE.Document>((name, a) => { if (name == "Close") closed.Add("Saved.sql"); return name == "get_Saved" ? (object)true : null; });
            var documents = Fake.Of<EnvDTE.Documents>((name, a) => new List<EnvDTE.Document> { saved }.GetEnumerator());
 
            var connect = new Connect();
            Array custom = new object[0];
            connect.OnConnection(Dte(frames, documents), default(Extensibility.ext_ConnectMode), null, ref custom);

            Assert.Equal(new[] { "&Enable Suggestions", "Close All Unmodified", "Separator", "Enable &Verbose Logging" }, connect.MainMenuItems.Select(c => c.Caption));
            var windows = connect.EditorWindows.ToList();
            Assert.Equal(2, windows.Count);
            Assert.Equal("(local)", windows[0].ConnectionProperties.Server);
            Assert.Equal("Sales", windows[0].ConnectionProperties.Database);
            Assert.Null(windows[1].ConnectionProperties);

            // 019's connection commands act on the window in front (the last one opened): not connected.
            Assert.Same(windows[1], ZalriLio.SQLPrompt.CommonUI.Options.SqlPromptApplication.CurrentEditorWindow);
            Assert.True(new ConnectToServerCommand().Status.HasFlag(CommandStatus.Visible));
            Assert.False(new ChangeConnectionCommand().Status.HasFlag(CommandStatus.Visible));

            // The stand-in licence refuses: the licensed command stays off and closes nothing.
            var closeUnmodified = connect.MainMenuItems[1];
            Assert.False(closeUnmodified.Status.HasFlag(CommandStatus.Enabled));
            closeUnmodified.Execute();
            Assert.Empty(closed);
        }

        [Fact]
        public void TheEnvironmentsAddInTakesSqlByLanguageNameAndReadsTheProtectedConnectionOfTheQueryWindow()
        {
            var secret = ProtectedData.Protect(Encoding.Unicode.GetBytes("Data Source=db1;Initial Catalog=Sales;User ID=u;Password=p\0"), null, DataProtectionScope.CurrentUser);
            var frames = new[]
            {
                QueryWindow(Basic, null),      // language named "Basic": no editor window
                QueryWindow(Sql, new Microsoft.VisualStudio.Data.Package.DataExplorerConnection { EncryptedConnectionString = Convert.ToBase64String(secret) })
            };
            var connect = new ZalriLio.SQLPrompt.VSUI.Connect();
            Array custom = new object[0];
            connect.OnConnection(Dte(frames, Fake.Of<EnvDTE.Documents>((name, a) => new List<EnvDTE.Document>().GetEnumerator())), default(Extensibility.ext_ConnectMode), null, ref custom);

            Assert.Equal(new[] { "&Enable Suggestions", "Close All Unmodified", "Separator", "Conn&ect to Server...", "Chan&ge Connection...", "Separator", "Enable &Verbose Logging" },
                connect.MainMenuItems.Select(c => c.Caption));
            var window = Assert.Single(connect.EditorWindows);
            Assert.Equal("db1", window.ConnectionProperties.Server);
            Assert.Equal("Sales", window.ConnectionProperties.Database);
            Assert.False(connect.MainMenuItems[3].Status.HasFlag(CommandStatus.Visible));
            Assert.True(connect.MainMenuItems[4].Status.HasFlag(CommandStatus.Visible));
        }

        [Fact]
        public void TheHostsStartBeginsTheAddInsLogWhichKeepsVerboseLoggingAcrossARestart()
        {
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var script = Path.Combine(home, "q.sql");
            File.WriteAllText(script, "SELECT 1");
            var exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(PromptUiAddInStartTests).Assembly.Location),
                "../../../../../programs/EditorAddinHost/bin/Debug/net48/EditorAddinHost.exe"));
            string Run(string caption)
            {
                var start = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + script + "\" \"" + caption + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables.Remove("XDG_DATA_HOME");
                using (var host = Process.Start(start))
                {
                    var output = "";
                    for (var line = ""; line != null && !line.StartsWith("Ran "); output += line + "\n")
                        line = host.StandardOutput.ReadLine();
                    if (!host.HasExited)
                        host.Kill();    // a command run leaves the host's window open
                    host.WaitForExit();
                    return output;
                }
            }
            try
            {
                var first = Run("Enable Verbose Logging");
                var second = Run("Nope");   // a caption the host doesn't have: it lists the menu and exits 65
                Assert.Contains("Menu: Enable Verbose Logging\n", first);
                Assert.Contains("; now ticked", first);
                Assert.Contains("Menu: Enable Verbose Logging [ticked]\n", second);
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(home, ".local/share/ZalriLio/Logs"), "sqlpromptlog-*.log", SearchOption.AllDirectories));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}

namespace Microsoft.VisualStudio.Data.Package
{
    // The environment's hierarchy of a query window opened from its data connections: 019 knows it by name.
    public sealed class DataExplorerConnection
    {
        public string EncryptedConnectionString { get; set; }
    }
}
