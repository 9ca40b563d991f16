using System;
using System.IO;
using ZalriLio.SqlPrompt.Engine.Snippets;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// 083's completion engine, fourth round: snippets (job 3).
    /// </summary>
    public class PromptEngine4Tests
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
    }
}
