using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.Engine;

namespace Backend.Tests
{
    /// <summary>A data-compare project's saved user actions replayed onto new mappings (075).</summary>
    public class DataCompareUserActionsTests
    {
        [Fact]
        public void TheSavedTableSelectionsAreReplayedAndAMissingTableWarns()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dc19-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "T.sql"), "CREATE TABLE [dbo].[T] ([ID] INT NOT NULL PRIMARY KEY)\nGO\nCREATE TABLE [dbo].[U] ([ID] INT NOT NULL PRIMARY KEY)\nGO\n");
            try
            {
                var db1 = new ZalriLio.DalbeBex.Engine.Database();
                db1.Register(folder, new ScriptDatabaseInformation());
                var db2 = new ZalriLio.DalbeBex.Engine.Database();
                db2.Register(folder, new ScriptDatabaseInformation());
                var mappings = new SchemaMappings();
                mappings.CreateMappings(db1, db2);
                TableMapping t = null;
                foreach (TableMapping m in mappings.TableMappings)
                    if (m.Obj1.Name == "T") t = m;

                var actions = new List<SelectTableEvent>
                {
                    new SelectTableEvent(SelectTableEventAction.DeselectAll, null),
                    new SelectTableEvent(SelectTableEventAction.SelectItem, UserActionUtilities.GetTableMappingFQN(t)),
                    new SelectTableEvent(SelectTableEventAction.DeselectItem, "[dbo].[Gone]")
                };
                var warnings = DataCompareUserActions.ReplayUserActions(actions, null, null, ref mappings);

                foreach (TableMapping m in mappings.TableMappings)
                    Assert.Equal(m == t, m.Include);
                Assert.Equal(SelectTableEventAction.DeselectItem, Assert.Single(warnings).UserAction.action);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
