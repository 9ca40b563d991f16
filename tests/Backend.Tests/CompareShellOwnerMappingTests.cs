using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;

namespace Backend.Tests
{
    public class CompareShellOwnerMappingTests
    {
        // Mappings job: two owners of different names are unmapped until the user maps them; the
        // map reaches the project, and the comparison then pairs the tables they own.
        [Fact]
        public void OwnersMappedOnTheMappingsScreenPairTheirTablesInTheComparison()
        {
            var left = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var right = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(left);
            Directory.CreateDirectory(right);
            try
            {
                File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE SCHEMA sales\nGO\nCREATE TABLE sales.Orders (id INT, total MONEY)\nGO\n");
                File.WriteAllText(Path.Combine(right, "schema.sql"), "CREATE SCHEMA crm\nGO\nCREATE TABLE crm.Orders (id INT)\nGO\n");
                var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource { Path = left }, DataSource2 = new FolderDataSource { Path = right } });
                var mappings = new SchemaMappingServiceFactory().GetMappingsService();
                var changes = 0;
                mappings.MappingsChanged += (s, e) => { changes++; mappings.UpdateProject(project); };

                var result = mappings.GetMappingsState(MappingsInput.MappingsInputFromProject(project, false), false, new Progress<PercentDone>(), CancellationToken.None).Result;
                Assert.Null(result.Exception);
                var sales = result.UnmappedOwners.Single(o => o.Source != null && o.Source.Contains("sales"));
                var crm = result.UnmappedOwners.Single(o => o.Target != null && o.Target.Contains("crm"));
                Assert.Empty(result.MappedTables);
                mappings.MapOwners(sales, crm);

                Assert.Equal(1, changes);
                var state = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);
                var orders = state.Differences.Single(d => d.DatabaseObjectType == ObjectType.Table);
                Assert.Equal(DifferenceType.Different, orders.Type);
                Assert.Contains("sales", orders.ObjectIn1.FullyQualifiedName);
                Assert.Contains("crm", orders.ObjectIn2.FullyQualifiedName);
            }
            finally
            {
                Directory.Delete(left, true);
                Directory.Delete(right, true);
            }
        }
    }
}
