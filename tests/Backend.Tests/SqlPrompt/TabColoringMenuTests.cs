using System.Linq;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The tab coloring menu, one slot per environment and then "Default", which sets
    /// the active tab's environment.
    /// </summary>
    public class TabColoringMenuTests
    {
        private sealed class Coloring : IConnectionColoringConnect
        {
            public string Active;
            public ColoringSettings Settings { get; } = new ColoringSettings();
            public void Activate() { }
            public void Deactivate() { }
            public void RefreshColors() { }
            public void RefreshCategories() { }
            public string GetColor(string server, string database) => null;
            public string GetEnvironmentName(string server, string database) => null;
            public void SetActiveTabCategory(string categoryName) => Active = categoryName;
            public string GetActiveTabCategoryName() => Active;
        }

        [Fact]
        public void EnvironmentSlotsEndWithDefaultAndTickTheActiveOne()
        {
            var coloring = new Coloring();
            coloring.Settings.Categories.Clear();
            coloring.Settings.Categories.AddCategory(new ServerCategory("Live", "#FF0000"));
            var slots = Enumerable.Range(0, 3).Select(i => new SetTabColoringEnvironmentMenuCommand(coloring, i)).ToList();

            Assert.Equal(new[] { "Live", ServerCategory.Default.Name, null }, slots.Select(s => s.Text));
            Assert.False(slots[2].Visible);

            slots[0].Execute();
            Assert.Equal("Live", coloring.Active);
            Assert.True(slots[0].Checked);
            Assert.False(slots[1].Checked);
        }
    }
}
