extern alias Tray;

using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using AsteriskExpansionSource = Tray::AsteriskExpansionSource;
using CacheRegistry = Tray::CacheRegistry;
using CompletionItem = Tray::CompletionItem;
using CompletionSource = Tray::CompletionSource;
using ConnectionContext = Tray::ConnectionContext;
using DpapiSerializer = Tray::DpapiSerializer;
using ExecCompletionSource = Tray::ExecCompletionSource;
using ForeignKeyLookupHandler = Tray::ForeignKeyLookupHandler;
using InsertCompleter = Tray::InsertCompleter;
using JoinSuggestionProvider = Tray::JoinSuggestionProvider;
using KeywordSuggestionProvider = Tray::KeywordSuggestionProvider;
using Logger = Tray::Logger;
using LogViewForm = Tray::LogViewForm;
using LookupHandler = Tray::LookupHandler;
using OptionsForm = Tray::OptionsForm;
using SchemaCache = Tray::SchemaCache;
using SchemaObjectKind = Tray::SchemaObjectKind;
using SnippetDefinition = Tray::SnippetDefinition;
using SnippetEditorForm = Tray::SnippetEditorForm;
using TempTableCompletionSource = Tray::TempTableCompletionSource;
using TemplateDeclarationSource = Tray::TemplateDeclarationSource;
using TrayIconController = Tray::TrayIconController;
using TrayMainForm = Tray::TrayMainForm;
using UpdateCommandHandler = Tray::UpdateCommandHandler;
using UseStatementHandler = Tray::UseStatementHandler;

namespace Backend.Tests
{
    /// <summary>
    /// The SQL completion tray program (081_SQLPrompt, programs/TrayCompletion). Its settings and
    /// schema cache files go to a folder of the test's own.
    /// </summary>
    [Collection("TrayCompletion")]
    public class TrayCompletionTests
    {
        const string Connection = "Data Source=localhost;Initial Catalog=Shop;User ID=prompt;Password=x";
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "TrayCompletionTests-" + Guid.NewGuid().ToString("N"));

        static TrayCompletionTests()
        {
            Directory.CreateDirectory(Folder);
            Tray::AppSettings.SettingsPath = Path.Combine(Folder, "Options.dat");
            CacheRegistry.CachePath = Path.Combine(Folder, "SchemaCache.dat");
        }

        [Fact]
        public void StartShowsTheTrayFormItsLogAndExits()
        {
            TrayMainForm form = TrayMainForm.Instance = new TrayMainForm();
            form.Show();
            Application.DoEvents();
            Assert.Equal(0, form.Opacity);
            Assert.True(Field<TrayIconController>(form, "notifyIcon").Visible);
            Assert.Equal(Logger.CurrentVersionTagString(), Field<TrayIconController>(form, "notifyIcon").Text);
            Assert.Equal(new[] { "Options ...", "View log ...", "Exit" }, Field<ContextMenu>(form, "contextMenu").MenuItems.Cast<MenuItem>().Select(m => m.Text));

            // View log: the dialog shows the log, with the message window started by the form.
            string shown = null;
            System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 500 };
            close.Tick += (s, e) => { close.Stop(); shown = Field<RichTextBox>(LogViewForm.Instance, "logRichTextBix").Text; LogViewForm.Instance.Close(); };
            close.Start();
            Field<MenuItem>(form, "menuViewLog").PerformClick();
            Assert.Contains("Message window created for " + Logger.CurrentVersionTagString(), shown);

            // Mistake: closing a tip before any was shown closes at once; within 2 s of a tip, later.
            TrayIconController icon = Field<TrayIconController>(form, "notifyIcon");
            TrayMainForm.ShowPendingNotification();
            Assert.False(Field<System.Windows.Forms.Timer>(icon, "closeTimer").Enabled);
            TrayMainForm.ShowBalloonTip("Cache built", "SQL Prompt");
            TrayMainForm.ShowPendingNotification();
            Assert.Equal(2000, Field<System.Windows.Forms.Timer>(icon, "closeTimer").Interval);
            Assert.True(Field<System.Windows.Forms.Timer>(icon, "closeTimer").Enabled);

            // Exit also ends the hidden message window's loop on its own thread.
            Field<MenuItem>(form, "menuExit").PerformClick();
            Assert.True(SpinWait.SpinUntil(() => { Application.DoEvents(); return Field<Form>(form, "win32Message").IsDisposed; }, 5000));
        }

        [Fact]
        public void EachSourceCompletesFromTheCache()
        {
            SchemaCache cache = BuildCache();
            Tray::AppSettings.OptionsAccess.Snippets["SSF"] = new SnippetDefinition("ssf", "SELECT * FROM ");

            Assert.Equal(new[] { "OrderLines", "Orders", "OrderTotals" }, Names(Complete(c => new InsertCompleter(c), cache, "insert into dbo.Or", "dbo", "Or")));
            Assert.Equal(new[] { "Customers" }, Names(Complete(c => new UpdateCommandHandler(c), cache, "update Cu", "Cu")));
            Assert.Equal(new[] { "Customers" }, Names(Complete(c => new LookupHandler(c), cache, "select Cu", "Cu")));
            Assert.Equal(new[] { "AddOrder" }, Names(Complete(c => new ExecCompletionSource(c), cache, "exec ")));
            Assert.Equal(new[] { "master", "Shop" }, Names(Complete(c => new UseStatementHandler(c), cache, "use Sh", "Sh")));
            Assert.Equal(new[] { "#orders" }, Names(Complete(c => new TempTableCompletionSource(c), cache, "create table #orders(id int) select * from #o", "#o")));

            ConnectionContext context = Context(cache, "select ssf", "ssf");
            Assert.Equal("SELECT * FROM ", new KeywordSuggestionProvider(context).LookupOptions(new ArrayList()));
            Assert.Equal("SSF\t", new TemplateDeclarationSource(context).ConvertNameBeforeCursor(new ArrayList(), true));
            Assert.True(new TemplateDeclarationSource(context).WillHandle());

            // A derived table's columns need no server; its "d." stays typed.
            context = Context(cache, "select d.*");
            context.Attributes["d"] = new ArrayList { "id", "name" };
            Assert.Equal("id, d.name", new AsteriskExpansionSource(context).LookupOptions(new ArrayList()));

            // Joins ask the server: offered after "join "/"on ", the query fails here and is logged.
            context = Context(cache, "select * from Orders o join ");
            context.IsCached = true;
            context.Attributes["o"] = "dbo.Orders";
            context.Connection = new SqlConnection(Connection);
            ArrayList joins = new ArrayList();
            Assert.True(new JoinSuggestionProvider(context).WillHandle());
            Assert.Null(new JoinSuggestionProvider(context).LookupOptions(joins));
            Assert.Empty(joins);
            context.DatabaseName = "select * from Orders o join Customers c on ";
            Assert.True(new ForeignKeyLookupHandler(context).WillHandle());

            // Mistake: an alias standing for a name with an unclosed bracket is not expanded.
            context = Context(cache, "select o.Cu", "o", "Cu");
            context.Attributes["o"] = "dbo.[Orders";
            Assert.Empty(Complete(c => new LookupHandler(c), context));
            Assert.Contains("Expected a ']' after char 4 in 'dbo.[Orders'", Logger.GetInstance().ToString());
        }

        [Fact]
        public void InsertIntoAnOpenBracketOffersTheFunctions()
        {
            // "[Or" has no closing bracket yet, so it splits to no name: no columns are asked for.
            ArrayList items = Complete(c => new InsertCompleter(c), BuildCache(), "insert into [Or", "[Or");
            Assert.Contains("Expected a ']' after char 0 in '[Or'", Logger.GetInstance().ToString());
            Assert.NotEmpty(items);
            Assert.All(items.Cast<CompletionItem>(), i => Assert.Equal(SchemaObjectKind.SystemFunction, i.Kind));
        }

        [Fact]
        public void SnippetEditorCreatesTestsAndSavesASnippet()
        {
            SnippetEditorForm editor = new SnippetEditorForm();
            editor.SetExistingShortcuts(Tray::AppSettings.OptionsAccess.GetShortcuts());
            editor.Show();
            editor.SetShortcut("select");
            Assert.False(Field<Button>(editor, "saveButton").Enabled);
            Assert.Equal("A shortcut or keyword for automatic casing with this name already exists", Field<Label>(editor, "shortcutErrorLabel").Text);
            editor.SetShortcut("sft");
            Assert.True(Field<Button>(editor, "saveButton").Enabled);

            // Mistake: an unclosed brace, which SendKeys could not type.
            editor.SetCode("SELECT * FROM {TAB");
            Assert.True(Field<Label>(editor, "codeErrorLabel").Visible);
            editor.SetCode("SELECT * FROM {TAB}");
            Assert.False(Field<Label>(editor, "codeErrorLabel").Visible);

            OptionsForm.GetInstance().AddSnippet(editor.GetSnippet());
            editor.Close();
            Tray::PromptOptions saved = (Tray::PromptOptions)DpapiSerializer.Unprotect(File.ReadAllBytes(Tray::AppSettings.SettingsPath));
            Assert.Equal("SELECT * FROM {TAB}", ((SnippetDefinition)saved.Snippets["SFT"]).Code);
        }

        [Fact]
        public void SchemaCacheIsSavedAndLoadedThroughTheSerializer()
        {
            // Mistake: a cache file that is no protected data is logged and not loaded.
            File.WriteAllText(CacheRegistry.CachePath, "not a cache");
            CacheRegistry.GetInstance().StartWatching();
            Assert.Contains("Decryption failed. Error d", Logger.GetInstance().ToString());
            Assert.Null(CacheRegistry.GetInstance().GetCachebyDataSource(Connection));

            // Each save makes the watcher reload the file: the saves after it wait for the reload
            // instead of failing on the open file.
            SchemaCache cache = BuildCache();
            for (int i = 0; i < 50; i++)
                CacheRegistry.GetInstance().AddCache(Connection, cache);
            CacheRegistry.GetInstance().StartWatching();
            SchemaCache loaded = CacheRegistry.GetInstance().GetCachebyDataSource(Connection);
            Assert.NotSame(cache, loaded);
            Assert.Equal(new[] { "Shop", "master" }, loaded.GetDatabases().Cast<CompletionItem>().Select(d => d.Name));
            Assert.Equal(new[] { "Orders", "OrderLines", "Customers", "OrderTotals", "AddOrder" }, ((ArrayList)((Hashtable)FieldOf(loaded, "ObjectsByOwner"))["Shop"]).Cast<CompletionItem>().Select(o => o.Name));
        }

        /// <summary>
        /// A cache as the loader would fill it for database Shop: two databases, owner dbo and five
        /// objects of dbo.
        /// </summary>
        static SchemaCache BuildCache()
        {
            SchemaCache cache = new SchemaCache(null, Logger.GetInstance());
            SetField(cache, "sqlConnection", new SqlConnection(Connection));
            SetField(cache, "log", Logger.GetInstance());
            SetField(cache, "FoundDatabases", new ArrayList { Item(SchemaObjectKind.Database, "Shop", ""), Item(SchemaObjectKind.Database, "master", "") });
            ((Hashtable)FieldOf(cache, "OwnersByDatabaseName"))["Shop"] = new ArrayList { Item(SchemaObjectKind.Owner, "dbo", "") };
            ((Hashtable)FieldOf(cache, "ObjectsByOwner"))["Shop"] = new ArrayList {
                Item(SchemaObjectKind.Table, "Orders", "dbo"), Item(SchemaObjectKind.Table, "OrderLines", "dbo"), Item(SchemaObjectKind.Table, "Customers", "dbo"),
                Item(SchemaObjectKind.View, "OrderTotals", "dbo"), Item(SchemaObjectKind.Procedure, "AddOrder", "dbo") };
            return cache;
        }

        static CompletionItem Item(SchemaObjectKind kind, string name, string owner)
        {
            return new CompletionItem(kind, name, owner, name, "[Shop].[" + owner + "].[" + name + "]", name);
        }

        static ConnectionContext Context(SchemaCache cache, string text, params string[] filters)
        {
            return new ConnectionContext { Options = cache, DatabaseName = text, UserName = text, ServerName = "", Filters = filters, Port = text.Length, Timeout = text.Length };
        }

        static ArrayList Complete(Func<ConnectionContext, CompletionSource> make, SchemaCache cache, string text, params string[] filters)
        {
            return Complete(make, Context(cache, text, filters));
        }

        static ArrayList Complete(Func<ConnectionContext, CompletionSource> make, ConnectionContext context)
        {
            CompletionSource source = make(context);
            ArrayList result = new ArrayList();
            Assert.True(source.WillHandle());
            if (source is LookupHandler lookup)
                lookup.ReleaseResults(result, false);
            else
                Assert.Null(source.LookupOptions(result));
            return result;
        }

        static string[] Names(ArrayList items)
        {
            return items.Cast<CompletionItem>().Select(i => i.Name).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        static T Field<T>(object o, string name)
        {
            return (T)FieldOf(o, name);
        }

        static object FieldOf(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        static void SetField(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        }
    }

    [CollectionDefinition("TrayCompletion", DisableParallelization = true)]
    public class TrayCompletionCollection
    {
    }
}
