using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache;

namespace Backend.Tests
{
    /// <summary>The scripts-folder parse cache: a file read a second time comes back from the cache as the same trees.</summary>
    public class EngineFolderCacheTests
    {
        private static string Dump(IEnumerable<Element> trees)
        {
            var text = new StringBuilder();
            foreach (Element tree in trees) Dump(tree, 0, text);
            return text.ToString();
        }

        private static void Dump(Element node, int depth, StringBuilder text)
        {
            text.AppendFormat("{0}{1} {2} '{3}' {4}-{5} {6}:{7}\n", new string(' ', depth), node.GetType().FullName, node.Type, node.getText(), node.Start, node.End, node.Line, node.Column);
            foreach (Element child in node.GetChildren()) Dump(child, depth + 1, text);
        }

        [Fact]
        public void AScriptParsedOnceIsReadBackFromTheCacheAsTheSameTrees()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                var script = new FileInfo(Path.Combine(folder.FullName, "Orders.sql"));
                File.WriteAllText(script.FullName,
                    "CREATE TABLE dbo.Orders (Id int NOT NULL PRIMARY KEY, Note nvarchar(20) NULL DEFAULT (N'new'))\r\nGO\r\n" +
                    "CREATE PROCEDURE dbo.Take @id int = -1 OUTPUT AS UPDATE dbo.Orders SET Note = TRIM(Note) + 'x' WHERE Id = @id * 2\r\nGO\r\n");
                string asts = Path.Combine(folder.FullName, "cache", "asts.bin"), parses = Path.Combine(folder.FullName, "cache", "parses.xml");

                ParseResult parsed, cached;
                using (var cache = new PersistentReadFromFolderCache(asts, parses, 10))
                {
                    parsed = cache.ParseFile(script, new LazyFileContents(script, Encoding.UTF8), LexerOptions.Defaults);
                    cache.PersistMetadata();
                }
                using (var cache = new PersistentReadFromFolderCache(asts, parses, 10))
                    cached = cache.ParseFile(script, new LazyFileContents(script, Encoding.UTF8), LexerOptions.Defaults);

                Assert.Empty(parsed.ParserErrors);
                Assert.False(parsed.ReadFromCache);
                Assert.True(cached.ReadFromCache);
                Assert.Equal(Dump(parsed.Results), Dump(cached.Results));
                // TRIM's node is one of the classes the cache's type table had to be given.
                Assert.Contains("TrimFunction", Dump(cached.Results));
            }
            finally
            {
                folder.Delete(true);
            }
        }

        [Fact]
        public void ASelectiveXmlIndexIsReadBackFromTheCacheAsASelectiveXmlIndex()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                var script = new FileInfo(Path.Combine(folder.FullName, "Docs.sql"));
                File.WriteAllText(script.FullName,
                    "CREATE TABLE dbo.Docs (Id int NOT NULL PRIMARY KEY, Body xml NULL)\r\nGO\r\n" +
                    "CREATE SELECTIVE XML INDEX sxi_Body ON dbo.Docs (Body) FOR (pathTitle = '/book/title')\r\nGO\r\n");
                string asts = Path.Combine(folder.FullName, "cache", "asts.bin"), parses = Path.Combine(folder.FullName, "cache", "parses.xml");

                ParseResult parsed, cached;
                using (var cache = new PersistentReadFromFolderCache(asts, parses, 10))
                {
                    parsed = cache.ParseFile(script, new LazyFileContents(script, Encoding.UTF8), LexerOptions.Defaults);
                    cache.PersistMetadata();
                }
                using (var cache = new PersistentReadFromFolderCache(asts, parses, 10))
                    cached = cache.ParseFile(script, new LazyFileContents(script, Encoding.UTF8), LexerOptions.Defaults);

                Assert.Empty(parsed.ParserErrors);
                Assert.True(cached.ReadFromCache);
                Assert.Contains("SelectiveXmlIndex.SelectiveXmlIndex ", Dump(parsed.Results));
                Assert.Equal(Dump(parsed.Results), Dump(cached.Results));
            }
            finally
            {
                folder.Delete(true);
            }
        }
    }
}
