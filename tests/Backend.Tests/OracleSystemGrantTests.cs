using System.Collections.Generic;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace Backend.Tests
{
    /// <summary>
    /// Object grants and system grants only in the source are scripted for the target;
    /// with system permissions included, a system grant only in the source is scripted;
    /// the sync checks each grant against the target version through SKE's version rows.
    /// </summary>
    public class OracleSystemGrantTests
    {
        private static SchemaCompareDatabase Database(string folder, DatabaseVersion version, params string[] grants)
        {
            var db = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(folder, false)) { Populated = true, DatabaseVersion = version };
            db.Schemas.Add(new KeyValuePair<string, bool>("HR", true));
            foreach (var grant in grants)
                db.UserPrivileges.TryAddPrivilege(new SystemPrivilege("HR", grant, false, false), db);
            return db;
        }

        [Fact]
        public void AGrantOnlyInTheSourceIsScriptedForTheTarget()
        {
            var options = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default;
            options.Add(Option.IncludeSystemPermissions);
            using (var comparison = new DatabaseComparison(Database("source", DatabaseVersion.TwelveC, "CREATE SESSION", "CREATE VIEW"),
                Database("target", DatabaseVersion.TwelveC, "CREATE SESSION"), new Dictionary<string, string>(), options))
            {
                comparison.Compare();
                comparison.IncludeAll();
                var actions = new SyncActions(comparison, null);
                actions.CalculateDependencies();
                actions.FindSyncIssues();
                actions.PrepareActions();
                actions.GenerateActions();

                var script = actions.Script.GetScript();
                Assert.Contains("GRANT CREATE VIEW TO hr", script, System.StringComparison.OrdinalIgnoreCase);
                Assert.DoesNotContain("CREATE SESSION", script);
            }
        }

        [Fact]
        public void AnObjectGrantOnlyInTheSourceIsScriptedForTheTarget()
        {
            SchemaCompareDatabase Schema(string folder, params string[] grants)
            {
                var db = Database(folder, DatabaseVersion.TwelveC);
                var privileges = new UserObjectPrivileges("HR", "EMP", db);
                foreach (var grant in grants)
                    privileges.TryAddPrivilege(ObjectPrivilege.Factory("APP", "HR", "EMP", null, false, false, grant, "TABLE", "HR", "TABLE"));
                db.UserObjectPrivileges.Add(privileges);
                return db;
            }
            var options = ZalriLio.Oracle.SchemaCompare.ObjectModel.Options.Default;
            options.Add(Option.IncludeCrossSchemaPermissions);
            using (var comparison = new DatabaseComparison(Schema("source", "SELECT", "INSERT"), Schema("target", "SELECT"),
                new Dictionary<string, string>(), options))
            {
                comparison.Compare();
                comparison.IncludeAll();
                var actions = new SyncActions(comparison, null);
                actions.CalculateDependencies();
                actions.FindSyncIssues();
                actions.PrepareActions();
                actions.GenerateActions();

                var script = actions.Script.GetScript();
                Assert.Contains("GRANT INSERT ON hr.emp TO app", script, System.StringComparison.OrdinalIgnoreCase);
                Assert.DoesNotContain("GRANT SELECT", script, System.StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
