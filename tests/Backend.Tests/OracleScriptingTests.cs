using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ScriptOptions = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options;

namespace Backend.Tests
{
    /// <summary>
    /// Model objects scripted as DDL through a schema map.
    /// </summary>
    public class OracleScriptingTests
    {
        [Fact]
        public void SynonymIsScriptedWithMappedSchemasAndOwnSchemaLeftOutWhenExcluded()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierManual("localhost", "XE", false));
            var synonym = new Synonym("HR", "EMP_SYN", database) { TargetSchema = "APP", TargetName = "EMP", Editionable = true };
            var mapper = new DictionaryObjectMapper(new Dictionary<string, string> { { "HR", "HR_TEST" }, { "APP", "APP_TEST" } });

            var mapped = SynonymScripter.ScriptObject(synonym, new ScriptInformation(new ScriptOptions(), mapper, DatabaseVersion.NineteenC, false));
            Assert.Equal("CREATE OR REPLACE SYNONYM hr_test.emp_syn FOR app_test.emp;", mapped.Single().Statements.Single());

            var options = new ScriptOptions { Option.ExcludeTargetSchemaName };
            var excluded = SynonymScripter.GetSynonymBody(synonym, new ScriptInformation(options, mapper, DatabaseVersion.NineteenC, false));
            Assert.Equal("CREATE OR REPLACE SYNONYM emp_syn FOR app_test.emp;", excluded);
        }

        [Fact]
        public void ScriptInformationNeedsAMapper()
        {
            Assert.Throws<ArgumentNullException>(() => new ScriptInformation(ScriptOptions.Default, null, DatabaseVersion.NineteenC, false));
        }

        [Fact]
        public void ObjectScripterScriptsASequenceAndObjectTextThroughTheSchemaMap()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierManual("localhost", "XE", false));
            var sequence = new Sequence("HR", "ORDERS_SEQ", database) { IncrementBy = 5, MaxValue = 1000 };
            var mapper = new DictionaryObjectMapper(new Dictionary<string, string> { { "HR", "HR_TEST" } });

            var regions = ObjectScripter.ScriptObject(sequence, new ScriptInformation(new ScriptOptions(), mapper, DatabaseVersion.NineteenC, false));
            Assert.StartsWith("CREATE SEQUENCE hr_test.orders_seq INCREMENT BY 5", regions.SelectMany(r => r.Statements).First());

            // Schema names in object text are dropped when target schema names are excluded.
            var text = SchemaMapObjectScripter.SchemaMapObjectText("SELECT e.id FROM HR.EMP e", new ScriptOptions { Option.ExcludeTargetSchemaName }, new Dictionary<string, string> { { "HR", "HR_TEST" } });
            Assert.Equal("SELECT e.id FROM EMP e", text);
        }

        [Fact]
        public void CommonPrivilegesAreGrantedAndRevokedInAllContainers()
        {
            var mapper = new DictionaryObjectMapper(new Dictionary<string, string>());
            var role = new RolePrivilege("APP", "READER", false, true, false);
            Assert.Equal("GRANT READER TO app CONTAINER = ALL;", RolePrivilegeScripter.GetGrantScript(role, mapper));
            Assert.Equal("REVOKE READER FROM app CONTAINER = ALL;", RolePrivilegeScripter.GetRevokeScript(role, mapper));
            var system = new SystemPrivilege("APP", "CREATE SESSION", false, true);
            Assert.Equal("REVOKE CREATE SESSION FROM app CONTAINER = ALL;", SystemPrivilegeScripter.GetRevokeScript(system, mapper));
        }

        [Fact]
        public void AJobEventConditionIsWrittenAsAQuotedLiteral()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierManual("localhost", "XE", false));
            var job = new Job("HR", "LOAD_JOB", database) { EventCondition = "tab.user_data.event_name = 'FILE_ARRIVAL'" };
            var scriptInfo = new ScriptInformation(new ScriptOptions(), new DictionaryObjectMapper(new Dictionary<string, string>()), DatabaseVersion.NineteenC, false);
            Assert.Contains("=> 'tab.user_data.event_name = ''FILE_ARRIVAL'''", JobScripter.GetJobBody(job, scriptInfo, false));
        }
    }
}
