// The example host of the studio add-in: it does only what the host does on start. It creates the
// add-in's Connect (the query studio's, or with --ide the development environment's), calls OnConnection with a stand-in automation object (DTE) whose document
// windows hold SQL query editors, shows the add-in's main menu in a window and runs the command
// named on the command line. The stand-ins answer only the calls the add-in makes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Data;
using ZalriLio.SQLPrompt.CommonVS;

namespace EditorAddinHost
{
    internal static class Program
    {
        // Usage: EditorAddinHost.exe [--ide] <script.sql> ["<menu caption to run>"], or --package (PackageMode)
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.FirstOrDefault() == "--package")
                return PackageMode.Run(args.Skip(1).ToArray());
            var ide = args.FirstOrDefault() == "--ide";
            args = args.Skip(ide ? 1 : 0).ToArray();
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: EditorAddinHost [--ide] <script.sql> [\"<menu caption>\"]");
                return 64;
            }

            var form = new Form { Text = "Query host - " + Path.GetFileName(args[0]), Width = 640, Height = 360 };
            var editor = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = File.ReadAllText(args[0]), Font = new System.Drawing.Font("Monospace", 10) };
            form.Controls.Add(editor);

            var host = new Host(form, Path.GetFileName(args[0]), editor.Text);
            var connect = ide ? (BaseConnect)new ZalriLio.SQLPrompt.VSUI.Connect() : new ZalriLio.SQLPrompt.SSMSUI.Connect();
            Array custom = new object[0];
            connect.OnConnection(host.Dte, default(Extensibility.ext_ConnectMode), null, ref custom);

            foreach (var window in connect.EditorWindows)
                Console.WriteLine("Editor window: " + (window.ConnectionProperties == null ? "not connected" : window.ConnectionProperties.Server + " / " + window.ConnectionProperties.Database));

            var menu = new ToolStripMenuItem("Add-in");
            foreach (var command in connect.MainMenuItems)
            {
                if (command.IsSeparator)
                {
                    menu.DropDownItems.Add(new ToolStripSeparator());
                    continue;
                }
                var item = new ToolStripMenuItem(command.Caption.Replace("&", "")) { ToolTipText = command.Tooltip };
                item.Click += (s, e) => command.Execute();
                menu.DropDownItems.Add(item);
            }
            menu.DropDownOpening += (s, e) => Refresh(menu, connect);
            Refresh(menu, connect);
            foreach (var item in menu.DropDownItems.OfType<ToolStripMenuItem>().Where(i => i.Available))
                Console.WriteLine("Menu: " + item.Text + (item.Enabled ? "" : " (disabled: " + item.ToolTipText + ")") + (item.Checked ? " [ticked]" : ""));

            if (args.Length > 1)
            {
                var command = connect.MainMenuItems.SingleOrDefault(c => c.Caption.Replace("&", "") == args[1]);
                if (command == null)
                {
                    // Under Mono the editor commands (Format SQL) are left out: their window interface names WPF types.
                    Console.Error.WriteLine("No menu entry \"" + args[1] + "\" in this host");
                    return 65;
                }
                command.Execute();
                Console.WriteLine("Ran " + args[1] + ": open documents " + string.Join(", ", host.OpenDocuments) + (command.Status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Checked) ? "; now ticked" : ""));
                editor.Text = host.Script;
                Console.WriteLine("Script now:" + Environment.NewLine + host.Script);
            }

            var strip = new MenuStrip();
            strip.Items.Add(menu);
            form.Controls.Add(strip);
            form.MainMenuStrip = strip;
            form.Shown += (s, e) => menu.ShowDropDown();
            Application.Run(form);
            return 0;
        }

        private static void Refresh(ToolStripMenuItem menu, BaseConnect connect)
        {
            for (var i = 0; i < connect.MainMenuItems.Count; i++)
            {
                if (!(menu.DropDownItems[i] is ToolStripMenuItem item))
                    continue;
                var status = connect.MainMenuItems[i].Status;
                item.Enabled = status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Enabled);
                item.Checked = status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Checked);
                item.Available = status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Visible);
            }
        }
    }

    /// <summary>
    /// Stand-in for the query studio or the development environment: its automation object, shell, the
    /// SQL language service and one query window (the script's text view, connected through the window's
    /// document data in the studio, its data connection's hierarchy in the environment) plus a saved
    /// second document.
    /// </summary>
    internal sealed class Host
    {
        private static readonly Guid SqlLanguage = new Guid("9ead5e55-b4c2-4d9f-a5e7-24cd72f9b2ac");
        private readonly List<string> m_Open;

        public Host(Form mainWindow, string scriptName, string script)
        {
            Script = script;
            m_Open = new List<string> { scriptName, "Saved.sql" };
            // The query window's text buffer: the script, read and replaced whole (the form's editor shows it).
            var buffer = Fake.Of<IVsTextLines>((name, a) =>
            {
                if (name == "GetLastLineIndex") { a[0] = 0; a[1] = 0; }
                else if (name == "GetLineText") a[4] = Script;
                else if (name == "ReplaceLines") Script = Marshal.PtrToStringUni((IntPtr)a[4], (int)a[5]);
                else a[0] = SqlLanguage;
                return 0;
            });
            var view = Fake.Of<IVsTextView>((name, a) => { a[0] = buffer; return 0; }, typeof(IVsWindowPane));
            var docData = new QueryDocument { Connection = new QueryConnection() };
            var hierarchy = new Microsoft.VisualStudio.DataTools.DBPackage.DataViewHierarchy { DataConnection = new DataConnection(Protect("Data Source=(local);Initial Catalog=Sales;Integrated Security=True\0"), null) };
            var frame = Fake.Of<IVsWindowFrame>((name, a) =>
            {
                var id = (int)a[0];
                a[1] = id == (int)__VSFPROPID.VSFPROPID_DocView ? view : id == (int)__VSFPROPID.VSFPROPID_Hierarchy ? hierarchy : (object)docData;
                return 0;
            });
            var language = Fake.Of<IVsLanguageInfo>((name, a) => { a[0] = "SQL"; return 0; });
            var shell = Fake.Of<IVsUIShell>((name, a) =>
            {
                var left = 1;
                a[0] = Fake.Of<IEnumWindowFrames>((n, b) => { ((IVsWindowFrame[])b[1])[0] = frame; b[2] = (uint)left; return left-- > 0 ? 0 : 1; });
                return 0;
            });
            var window = Fake.Of<Window>((name, a) => mainWindow.Handle);
            var documents = Fake.Of<Documents>((name, a) => m_Open.Select(Document).ToList().GetEnumerator());
            // The add-in's library declares its own (embedded) DTE2: Mono keeps it apart from the package's.
            Dte = Fake.Of(typeof(BaseConnect).Assembly.GetType("EnvDTE80.DTE2"), (name, a) =>
            {
                if (name == "get_MainWindow") return window;
                if (name == "get_Documents") return documents;
                // QueryService: the shell and the SQL language service are the services asked for by pointer
                var sid = (Guid)a[0];
                a[2] = sid == typeof(SVsUIShell).GUID ? Marshal.GetIUnknownForObject(shell) : sid == SqlLanguage ? Marshal.GetIUnknownForObject(language) : IntPtr.Zero;
                return 0;
            }, typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
        }

        public object Dte { get; }

        public string Script { get; private set; }

        public IEnumerable<string> OpenDocuments => m_Open;

        // The environment keeps its connection strings protected for the user.
        private static string Protect(string connectionString) =>
            Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(connectionString), null, DataProtectionScope.CurrentUser));

        private Document Document(string name) => Fake.Of<Document>((call, a) =>
        {
            if (call == "Close") return m_Open.Remove(name) ? null : null;
            return call == "get_Saved" ? (object)(name == "Saved.sql") : name;
        });
    }

    // What the query window's document data shows by reflection: its connection object.
    public sealed class QueryDocument
    {
        public object Connection { get; set; }
    }

    public sealed class QueryConnection
    {
        public string ServerName => "(local)";
        public NameValueCollection AdvancedOptions { get; } = new NameValueCollection { { "DATABASE", "Sales" } };
        public string UserName => "";
        public string Password => "";
        public int AuthenticationType => 0;
    }

    /// <summary>
    /// Answers every call of an interface (and of the others it may be cast to) through one function:
    /// (method name, arguments with out slots filled in place) → result.
    /// </summary>
    internal sealed class Fake : RealProxy, IRemotingTypeInfo
    {
        private readonly Func<string, object[], object> m_Answer;
        private readonly Type[] m_Types;

        private Fake(Type type, Func<string, object[], object> answer, Type[] others) : base(type)
        {
            m_Answer = answer;
            m_Types = others.Concat(new[] { type }).ToArray();
        }

        public static T Of<T>(Func<string, object[], object> answer, params Type[] others) => (T)Of(typeof(T), answer, others);

        public static object Of(Type type, Func<string, object[], object> answer, params Type[] others) => new Fake(type, answer, others).GetTransparentProxy();

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o) => m_Types.Any(fromType.IsAssignableFrom);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = call.Args.ToArray();
            var result = m_Answer(call.MethodName, args);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}

namespace Microsoft.VisualStudio.DataTools.DBPackage
{
    // The environment's hierarchy of a query window opened on a data connection: the add-in knows it by name.
    public sealed class DataViewHierarchy
    {
        public Microsoft.VisualStudio.Data.DataConnection DataConnection { get; set; }
    }
}
