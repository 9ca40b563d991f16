using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Scripting;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Scripting an object as the catalog reader fills it, and turning its CREATE into ALTER.
    /// </summary>
    public class PromptScriptingTests
    {
        [Fact]
        public void ATableAndAProcedureAreScripted()
        {
            var table = new Table(ServerVersion.Sql2012, "dbo", "Orders", 7) { FileGroup = "PRIMARY" };
            var id = new Column(table, "Id", "int", new ScalarDataTypeWithLength(-1)) { Identity = true, IdentitySeed = "1", IdentityIncrement = "1" };
            var total = new Column(table, "Total", "decimal", new ScalarDataTypeWithPrecisionAndScale(10, 2)) { AllowNulls = true };
            table.Columns.Add(id);
            table.Columns.Add(total);
            var pk = new RelationalIndex(table, "PK_Orders") { PrimaryKey = true, Clustered = true };
            pk.IndexColumns.Add(new IndexColumn(id));
            table.Indexes.Add(pk);
            table.CheckConstraints.Add(new CheckConstraint("CK_Total", "([Total]>=(0))") { Disabled = true });

            var script = table.ScriptObject();
            Assert.Contains("CREATE TABLE [dbo].[Orders]", script);
            Assert.Contains("[Id] int NOT NULL IDENTITY(1, 1)", script);
            Assert.Contains("[Total] decimal(10, 2) NULL", script);
            Assert.Contains(") ON [PRIMARY]", script);
            Assert.Contains("ALTER TABLE [dbo].[Orders] ADD CONSTRAINT [PK_Orders] PRIMARY KEY CLUSTERED ([Id])", script);
            Assert.True(script.IndexOf("ADD CONSTRAINT [CK_Total] CHECK ([Total]>=(0))") < script.IndexOf("NOCHECK CONSTRAINT [CK_Total]"));

            var procedure = new StoredProcedureFunctionTrigger(ServerVersion.Sql2012, "dbo", "GetOrders")
            {
                CreateStatement = "/* CREATE first */\r\ncreate PROCEDURE [dbo].[GetOrders] AS SELECT 'CREATE' AS x\r\n",
                QuotedIdentifierOn = true,
                Authorization = "sales"
            };
            procedure.ExtendedProperties.Add(new ExtendedProperty("MS_Description", "Owner's list", "SCHEMA", "dbo", "PROCEDURE", "GetOrders", null, null));

            var alter = procedure.ScriptObject(ScriptType.Alter);
            Assert.Contains("SET QUOTED_IDENTIFIER ON", alter);
            Assert.Contains("SET ANSI_NULLS OFF", alter);
            Assert.Contains("/* CREATE first */\r\nALTER PROCEDURE [dbo].[GetOrders] AS SELECT 'CREATE' AS x\r\nGO", alter);
            Assert.DoesNotContain("sp_addextendedproperty", alter);

            var create = procedure.ScriptObject(ScriptType.Create);
            Assert.Contains("ALTER AUTHORIZATION ON [dbo].[GetOrders] TO [sales]", create);
            Assert.Contains("EXEC sp_addextendedproperty N'MS_Description', N'Owner''s list', 'SCHEMA', N'dbo', 'PROCEDURE', N'GetOrders'", create);
        }

        [Fact]
        public void AnObjectWithoutTextGetsAComment()
        {
            var encrypted = new StoredProcedureFunctionTrigger(ServerVersion.Sql2012, "dbo", "Secret") { NoScript = true };
            var script = encrypted.ScriptObject(ScriptType.Alter);
            Assert.StartsWith("-- No creation SQL available for this object type", script);
            Assert.DoesNotContain("ALTER", script);

            Assert.Equal("SELECT 1", ZalriLio.SqlPrompt.Cache.SqlScriptAdjuster.ChangeCreateToAlter("SELECT 1"));
        }
    }

    /// <summary>
    /// The engine's threaded enumeration: items come through the bounded queue in order, and a
    /// caller that stops early abandons the producer instead of leaving it blocked.
    /// </summary>
    public class PromptThreadedQueueTests
    {
        [Fact]
        public void AnEnumerationRunsOnAThreadAndCanBeLeftEarly()
        {
            var items = ZalriLio.SqlPrompt.Metadata.Utils.Engine.ThreadedQueue.RunEnumeration(Enumerable.Range(0, 100)).ToList();
            Assert.Equal(Enumerable.Range(0, 100), items);

            var produced = 0;
            IEnumerable<int> Endless() { while (true) yield return produced++; }
            Assert.Equal(new[] { 0, 1, 2 }, ZalriLio.SqlPrompt.Metadata.Utils.Engine.ThreadedQueue.RunEnumeration(Endless()).Take(3));
            var afterStop = produced;
            System.Threading.Thread.Sleep(200);
            Assert.True(produced <= afterStop + 1);
        }

        [Fact]
        public void AnEnumerationThatFailsHandsItsErrorToTheCaller()
        {
            IEnumerable<int> Failing() { yield return 1; throw new System.IO.IOException("read failed"); }
            var seen = new List<int>();
            var error = Assert.Throws<System.Reflection.TargetInvocationException>(() =>
            {
                foreach (var item in ZalriLio.SqlPrompt.Metadata.Utils.Engine.ThreadedQueue.RunEnumeration(Failing()))
                    seen.Add(item);
            });
            Assert.IsType<System.IO.IOException>(error.InnerException);
            Assert.Equal(new[] { 1 }, seen);
        }
    }
}
