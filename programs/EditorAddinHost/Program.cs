// The example host of the studio add-in: it does only what the host does on start. It creates the
// add-in's Connect, calls OnConnection with a stand-in automation object (DTE) whose document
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
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SQLPrompt.SSMSUI;

namespace EditorAddinHost
{
    internal static class Program
    {
        // Usage: EditorAddinHost.exe <script.sql> ["<menu caption to run>"]
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: EditorAddinHost <script.sql> [\"<menu caption>\"]");
                return 64;
            }

            var form = new Form { Text = "Query host - " + Path.GetFileName(args[0]), Width = 640, Height = 360 };
            var editor = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = File.ReadAllText(args[0]), Font = new System.Drawing.Font("Monospace", 10) };
            form.Controls.Add(editor);

            var host = new Host(form, Path.GetFileName(args[0]));
            var connect = new Connect();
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
            foreach (var item in menu.DropDownItems.OfType<ToolStripMenuItem>())
                Console.WriteLine("Menu: " + item.Text + (item.Enabled ? "" : " (disabled: " + item.ToolTipText + ")") + (item.Checked ? " [ticked]" : ""));

            if (args.Length > 1)
            {
                var command = connect.MainMenuItems.Single(c => c.Caption.Replace("&", "") == args[1]);
                command.Execute();
                Console.WriteLine("Ran " + args[1] + ": open documents " + string.Join(", ", host.OpenDocuments) + (command.Status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Checked) ? "; now ticked" : ""));
            }

            var strip = new MenuStrip();
            strip.Items.Add(menu);
            form.Controls.Add(strip);
            form.MainMenuStrip = strip;
            form.Shown += (s, e) => menu.ShowDropDown();
            Application.Run(form);
            return 0;
        }

        private static void Refresh(ToolStripMenuItem menu, Connect connect)
        {
            for (var i = 0; i < connect.MainMenuItems.Count; i++)
            {
                if (!(menu.DropDownItems[i] is ToolStripMenuItem item))
                    continue;
                var status = connect.MainMenuItems[i].Status;
                item.Enabled = status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Enabled);
                item.Checked = status.HasFlag(ZalriLio.SqlPrompt.Metadata.Commands.CommandStatus.Checked);
            }
        }
    }

    /// <summary>
    /// Stand-in for the query studio: its automation object, shell and one query window (the script's
    /// text view, connected through the window's document data) plus a saved second document.
    /// </summary>
    internal sealed class Host
    {
        private static readonly Guid SqlLanguage = new Guid("9ead5e55-b4c2-4d9f-a5e7-24cd72f9b2ac");
        private readonly List<string> m_Open;

        public Host(Form mainWindow, string scriptName)
        {
            m_Open = new List<string> { scriptName, "Saved.sql" };
            var buffer = Fake.Of<IVsTextLines>((name, a) => { a[0] = SqlLanguage; return 0; });
            var view = Fake.Of<IVsTextView>((name, a) => { a[0] = buffer; return 0; }, typeof(IVsWindowPane));
            var docData = new QueryDocument { Connection = new QueryConnection() };
            var frame = Fake.Of<IVsWindowFrame>((name, a) => { a[1] = (int)a[0] == (int)__VSFPROPID.VSFPROPID_DocView ? view : (object)docData; return 0; });
            var shell = Fake.Of<IVsUIShell>((name, a) =>
            {
                var left = 1;
                a[0] = Fake.Of<IEnumWindowFrames>((n, b) => { ((IVsWindowFrame[])b[1])[0] = frame; b[2] = (uint)left; return left-- > 0 ? 0 : 1; });
                return 0;
            });
            var window = Fake.Of<Window>((name, a) => mainWindow.Handle);
            var documents = Fake.Of<Documents>((name, a) => m_Open.Select(Document).ToList().GetEnumerator());
            // The add-in's library declares its own (embedded) DTE2: Mono keeps it apart from the package's.
            Dte = Fake.Of(typeof(Connect).Assembly.GetType("EnvDTE80.DTE2"), (name, a) =>
            {
                if (name == "get_MainWindow") return window;
                if (name == "get_Documents") return documents;
                // QueryService: the shell is the only service asked for by pointer
                a[2] = (Guid)a[0] == typeof(SVsUIShell).GUID ? Marshal.GetIUnknownForObject(shell) : IntPtr.Zero;
                return 0;
            }, typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
        }

        public object Dte { get; }

        public IEnumerable<string> OpenDocuments => m_Open;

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
