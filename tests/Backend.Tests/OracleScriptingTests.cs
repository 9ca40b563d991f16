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
    /// Job 21.5: model objects scripted as DDL through a schema map.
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
    }
}
