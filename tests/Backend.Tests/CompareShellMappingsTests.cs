using System.Collections.Generic;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace Backend.Tests
{
    public class CompareShellMappingsTests
    {
        static MappedTable Table(string name) =>
            new MappedTable(new TableViewModel(null, "dbo", name, "[dbo].[" + name + "]", "old = 1"), ObjectMappingType.OneToOne,
                new TableViewModel(null, "dbo", name, "[dbo].[" + name + "]", "old = 2"),
                new List<MappedColumn>(), new List<UnmappedColumn>());

        // With several tables and both sides live, the where clause dialog starts empty in shared
        // mode, and Save writes the left clause to both sides of every table.
        [Fact]
        public void SharedWhereClauseIsSavedToBothSidesOfEveryTable()
        {
            var tables = new List<MappedTable> { Table("a"), Table("b") };
            bool? closed = null;
            var vm = new WhereClauseViewModel(tables, () => SynchronizationDirection.LeftToRight, r => closed = r, true, true);
            Assert.True(vm.UseSameWhereClause);
            Assert.Equal("[dbo].[a] and 1 more", vm.Left.FullQualifiedName);

            vm.LeftWhereClause = "id >= 1000";
            vm.SaveCommand.Execute(null);

            Assert.True(closed);
            Assert.All(tables, t => Assert.Equal("id >= 1000", t.Target.WhereClause));
            Assert.All(tables, t => Assert.Equal("id >= 1000", t.Source.WhereClause));
        }
    }
}
