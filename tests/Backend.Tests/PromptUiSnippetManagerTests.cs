using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace Backend.Tests
{
    /// <summary>
    /// Snippets, create and manage: 083's snippet manager as the snippets options
    /// page saves through it (ISnippetManager), and the checks that refuse a snippet. The page's
    /// view models build WPF collection views, which Mono lacks, so the calls are the ones
    /// SnippetsPageViewModel.SaveChangesToModel makes, in its order.
    /// </summary>
    public class PromptUiSnippetManagerTests
    {
        [Fact]
        public void ASnippetSavedAsTheSnippetsPageSavesItComesBackFromItsFolderWithItsPlaceholders()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                const string code = "SELECT * FROM $table$ WHERE $column$ = '$SELECTEDTEXT$'";
                // What the page's SnippetViewModel finds in the code as it is typed.
                var found = new SnippetPlaceholdersContainerFactory(null)
                    .GetPlaceholders(code, new BuiltInPlaceholderReplacer(null, new StandardDateTimeProvider())).Placeholders;
                Assert.Equal(new[] { "table", "column" }, found.Select(p => p.Name));

                using (var manager = new SnippetManager(folder))
                {
                    ISnippetManager page = manager;
                    using (page.Lock())
                    {
                        page.AddOrUpdateSnippet("old", "to delete", "SELECT 1", false, new ISnippetPlaceholder[0]);
                    }

                    page.SetSnippetsDirectory(folder);
                    using (page.Lock())
                    {
                        page.EnsureUpToDate();
                        page.AddOrUpdateSnippet("sft", "Select from a table", code, false,
                            found.Select(p => (ISnippetPlaceholder)new SnippetPlaceholder(p.Name, p.Name == "table" ? "dbo.Orders" : "")).ToList());
                        // "old" is no longer on the page, so the page removes it.
                        page.RemoveSnippets(page.GetSnippets().Where(s => s.Shortcut == "old"));
                    }
                }

                using (var reopened = new SnippetManager(folder))
                {
                    var snippet = reopened.GetSnippets().Single();
                    Assert.Equal("sft", snippet.Shortcut);
                    Assert.Equal(code, snippet.Code);
                    Assert.Equal("dbo.Orders", snippet.Placeholders.Single(p => p.Name == "table").DefaultValue);
                }

                var onDisk = new SnippetsFolder();
                onDisk.Load(folder);
                Assert.Equal(new[] { "sft" }, onDisk.Snippets.Select(s => s.Shortcut));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EveryPlaceholderOfASnippetFileIsReadAndAnEmptyDeclarationsIsAccepted()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                const string head = "<?xml version=\"1.0\" encoding=\"utf-16\"?><CodeSnippets><CodeSnippet Format=\"1.0.0\"><Header><Title>{0}</Title>"
                    + "<Shortcut>{0}</Shortcut><Description /></Header><Snippet>{1}<Code Language=\"sql\"><![CDATA[{2}]]></Code></Snippet></CodeSnippet></CodeSnippets>";
                File.WriteAllText(Path.Combine(folder, "two.sqlpromptsnippet"), string.Format(head, "two",
                    "<Declarations><Literal><ID>table</ID><Default>dbo.Orders</Default></Literal><Literal><ID>column</ID><Default>id</Default></Literal></Declarations>",
                    "SELECT $column$ FROM $table$"), System.Text.Encoding.Unicode);
                File.WriteAllText(Path.Combine(folder, "none.sqlpromptsnippet"), string.Format(head, "none", "<Declarations />", "SELECT 1"), System.Text.Encoding.Unicode);

                var onDisk = new SnippetsFolder();
                onDisk.Load(folder);
                var two = onDisk.Snippets.Single(s => s.Shortcut == "two");
                Assert.Equal(new[] { "table=dbo.Orders", "column=id" }, two.Placeholders.Select(p => p.Name + "=" + p.DefaultValue));
                Assert.Equal("SELECT 1", onDisk.Snippets.Single(s => s.Shortcut == "none").Code);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ADuplicateOrBlankShortcutAndABadPlaceholderNameAreRefused()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                using (var manager = new SnippetManager(folder))
                using (manager.Lock())
                {
                    manager.AddSnippet("ssf", "Select star", "SELECT * FROM ");
                    Assert.Throws<DuplicateSnippetException>(() => manager.AddSnippet("SSF", "again", "SELECT 2"));
                    Assert.Throws<ArgumentException>(() => manager.AddSnippet("  ", "blank", "SELECT 3"));
                    Assert.Single(manager.GetSnippets());
                }

                // A placeholder of the page keeps its name when renamed to one that is no placeholder.
                var placeholder = new PlaceholderViewModel("table", "dbo.Orders");
                placeholder.Name = "two words";
                Assert.Equal("table", placeholder.Name);
                placeholder.Name = "customer";
                Assert.Equal("customer", placeholder.Name);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
