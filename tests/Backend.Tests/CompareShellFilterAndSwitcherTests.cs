using System.IO;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Interface.Contexts;
using ZalriLio.SqlServer.SharedGUI.HoneycombProjectContextMapping;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering;

namespace Backend.Tests
{
    public class CompareShellFilterAndSwitcherTests
    {
        // Filter job: a stored LIKE 'ab%' opens as "begins with ab"; editing it makes the filter
        // dirty and builds the new pattern, and editing it back makes it clean again.
        [Fact]
        public void AnObjectTypeFilterIsDirtyOnlyWhileItDiffersFromWhatItOpenedWith()
        {
            var stored = new DifferenceFilter.ObjectTypeFilter(true, new Condition(false, FilterOn.Name, FilterType.LIKE, "ab%"));
            var filter = new ObjectTypeFilterViewModel(ObjectType.Table, "Table", false, stored);
            var node = Assert.IsType<ConditionFilterNodeViewModel>(filter.Children[0]);

            Assert.Equal(ConditionOperator.BeginsWith, node.ConditionOperator);
            Assert.Equal("ab", node.Expression);
            Assert.False(filter.IsDirty);

            node.Expression = "c_d";
            Assert.True(filter.IsDirty);
            Assert.Equal("c[_]d%", Assert.IsType<Condition>(filter.CreateFilterCondition(false)).FilterExpression);

            node.Expression = "ab";
            Assert.False(filter.IsDirty);
        }

        // Start-up with "/switcher <file>": the context file another program wrote is read back as
        // the class it names, and its scripts folder becomes the project's data source.
        [Fact]
        public void ASwitcherContextFileOpensAsItsScriptsFolder()
        {
            var file = Path.GetTempFileName();
            var folder = Path.Combine(Path.GetTempPath(), "widgets");
            try
            {
                File.WriteAllText(file, "{ \"ProductContextClassName\": \"ScriptsFolderProductContext\", \"Path\": " + Newtonsoft.Json.JsonConvert.ToString(folder) + " }");

                var context = Assert.IsType<ScriptsFolderProductContext>(ProductContext.DeserializeFromFile(file));

                Assert.Equal(folder, Assert.IsType<FolderDataSource>(ProductContextToProjectMapping.DataSourceFromProductContext(context)).Path);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
