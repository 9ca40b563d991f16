using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Candidates;
using ZalriLio.SqlPrompt.Engine.Snippets;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// 083's completion engine: snippets and the candidates of a database
    /// model.
    /// </summary>
    public class PromptEngineSnippetsAndCandidatesTests
    {
        [Fact]
        public void ASnippetIsSavedLoadedBackAndRemoved()
        {
            var dir = Path.Combine(Path.GetTempPath(), "prm12-snippets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var manager = new SnippetManager(dir))
                using (manager.Lock())
                    manager.AddSnippet("ssf", "Select from", "SELECT * FROM ");
                var file = Path.Combine(dir, "ssf.sqlpromptsnippet");
                Assert.True(File.Exists(file));

                using (var loaded = new SnippetManager(dir))
                using (loaded.Lock())
                {
                    var back = loaded.GetSnippet("SSF");
                    Assert.Equal("SELECT * FROM ", back.Code);
                    Assert.Equal("Select from", back.Description);
                    Assert.Contains(back, loaded.GetSnippetCandidates());
                    Assert.Throws<DuplicateSnippetException>(() => loaded.AddSnippet("Ssf", null, "SELECT 1"));
                    loaded.RemoveSnippet(back);
                    Assert.False(loaded.HasSnippet("ssf"));
                }
                Assert.False(File.Exists(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    
        [Fact]
        public void ATableOffersItsColumnsAndAnAliasRenamesIt()
        {
            var orders = new Table("dbo", "Orders", 7, false);
            var id = new Field { Name = "Id", SqlType = SqlType.Integer32, TypeName = "int" };
            orders.Fields.Add(id);
            orders.Fields.Add(new Field { Name = "Note", SqlType = SqlType.Varchar, TypeName = "varchar", DefinedSize = 50 });
            var pk = new RelationalIndex(orders, "PK_Orders", false, false) { PrimaryKey = true };
            pk.Fields.Add(new IndexField(id));
            orders.Indexes.Add(pk);
            var customers = new Table("dbo", "Customers", 8, false);
            customers.Fields.Add(new Field { Name = "Id", SqlType = SqlType.Integer32, TypeName = "int" });

            var table = new TableCandidate(orders);
            Assert.Equal(new[] { "Id", "Note" }, table.Columns.Select(c => c.Name));
            var orderId = (ColumnCandidate)table["Id"];
            var note = (ColumnCandidate)table["Note"];
            Assert.True(orderId.IsPrimaryKeyColumn());
            Assert.False(note.IsPrimaryKeyColumn());
            Assert.Equal("[varchar] (50)", note.TypeString);
            Assert.Null(table["Missing"]);

            // Columns of one name are ordered by their tables: dbo.Customers before dbo.Orders.
            var ids = new List<ICandidate> { orderId, new TableCandidate(customers).Columns[0] };
            ids.Sort();
            Assert.Same(customers, ((ColumnCandidate)ids[0]).OwningViewTable);

            var aliased = new AliasedViewTableCandidate(table, "[o]");
            Assert.Equal("o", aliased.Name);
            Assert.Equal(new[] { "Id", "Note" }, aliased.Columns.Select(c => c.Name));
            Assert.Throws<ArgumentOutOfRangeException>(() => new AliasedViewTableCandidate(orderId, "c"));
        }
    }
}
