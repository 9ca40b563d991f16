using System;
using System.IO;
using System.Linq;
using Format.Engine.Formatting.Options;
using Format.Engine.Loader;
using Xunit;

namespace Backend.Tests.Format
{
    /// <summary>
    /// Managing built-in and user styles with StylesManager, and LayoutOptionsUpgrader.
    /// </summary>
    public class StylesManagerTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "styles-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ManagesBuiltInAndUserStyles()
        {
            var manager = new StylesManager(m_Folder);

            Assert.Equal(new[] { "Collapsed", "Commas before", "Default", "Indented", "Right aligned" },
                manager.GetEmbeddedStyles().Select(s => s.Name).ToArray());
            var builtIn = manager.GetStyle("Commas before");
            Assert.True(builtIn.IsEmbeddedStyle);
            Assert.True(builtIn.PlaceCommasBeforeListItems);

            var mine = manager.CloneStyle("Mine/commas", builtIn);
            Assert.True(File.Exists(Path.Combine(m_Folder, "Mine_commas.sqlpromptstylev2")));
            Assert.True(manager.GetUserStyle("Mine/commas").PlaceCommasBeforeListItems);

            manager.RenameStyle("Team", mine);
            Assert.Equal(new[] { "Team" }, manager.GetUserStyles().Select(s => s.Name).ToArray());

            manager.DeleteStyle(manager.GetStyle("Team"));
            Assert.Empty(manager.GetUserStyles());
            Assert.Equal(6 - 1, manager.GetStyles().Count());
        }

        [Fact]
        public void BuiltInStylesAreNeitherSavedNorDeleted()
        {
            var manager = new StylesManager(m_Folder);
            var builtIn = manager.GetStyle("Default");

            manager.SaveStyle(builtIn);
            manager.DeleteStyle(builtIn);
            manager.RenameStyle("Other", builtIn);

            Assert.Empty(Directory.GetFiles(m_Folder));
            Assert.NotNull(manager.GetStyle("Default"));
        }

        [Fact]
        public void AStyleFileTakesItsNameFromTheFileAndABrokenFileIsSkipped()
        {
            var manager = new StylesManager(m_Folder);
            manager.SaveStyle(new LayoutOptions { Name = "Mine", OptionsVersion = 10 });
            File.Move(Path.Combine(m_Folder, "Mine.sqlpromptstylev2"), Path.Combine(m_Folder, "Copied.sqlpromptstylev2"));
            File.WriteAllText(Path.Combine(m_Folder, "Broken.sqlpromptstylev2"), "<LayoutOptions");

            Assert.Equal(new[] { "Copied" }, manager.GetUserStyles().Select(s => s.Name).ToArray());
        }

        [Fact]
        public void AnOldStyleIsUpgradedToTheCurrentVersion()
        {
            var old = new LayoutOptions
            {
                OptionsVersion = 0,
                CommaAlignment = CommaAlignment.EndOfLine,
                JoinConditionBreakType = BreakType.ChopIfLong,
                UseGlobalListOptionsForDmlStatements = true,
                FirstListItemBreakType = BreakType.ChopAlways,
            };

            new LayoutOptionsUpgrader().DoUpgrade(old);

            Assert.Equal(10, old.OptionsVersion);
            Assert.Equal(CommaAlignment.ToList, old.CommaAlignment);
            Assert.True(old.PlaceJoinOnKeywordOnANewLine);
            Assert.Equal(BreakType.Never, old.JoinConditionBreakType);
            Assert.Equal(BreakType.ChopAlways, old.WhereClauseFirstItemBreakType);
            Assert.False(old.UseGlobalListOptionsForDmlStatements);
        }
    }
}
