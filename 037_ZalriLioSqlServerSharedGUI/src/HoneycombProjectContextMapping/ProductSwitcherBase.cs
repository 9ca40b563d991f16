/*
 * Lists the switcher contexts for what the current program has open. GetCurrentContexts lazily
 * yields an optional comparison-project context first, then one context per recognised data
 * source, each labelled source, target or a quoted name. Each context holds a factory lambda, so
 * building the product context, including XML serialisation of a backup set or source control data
 * source, waits until that lambda is called. The data-source supplier is called each time
 * enumeration starts, so every pass reflects the sources at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.BackupReader;
using JetBrains.Annotations;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Interface.Contexts;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using StringWriter = System.IO.StringWriter;

namespace ZalriLio.SqlServer.SharedGUI.HoneycombProjectContextMapping
{
        /// <summary>
        /// Holds the current program and two suppliers; both are called afresh on every enumeration
        /// of GetCurrentContexts rather than once at construction.
        /// </summary>
        public class ProductSwitcherBase : IProductSwitcher
        {
            public KnownProgram CurrentProgram { get; }

            /// <summary>
            /// Called once per enumeration; ToList fixes the list of sources for the rest of that
            /// pass.
            /// </summary>
            private readonly Func<IEnumerable<DataSourceWithNamingRule>> m_DataSources;
            /// <summary>
            /// Optional; when it is null, or when it returns null, no project context is produced.
            /// </summary>
            private readonly Func<Action<ISwitcherProgram>> m_ComparisonProjectAction;

            /// <summary>
            /// Chooses the context label: Source and Target give fixed words, and Named uses the
            /// quoted name passed alongside.
            /// </summary>
            public enum SourceType
            {
                Source,
                Target,
                Named
            }

            public ProductSwitcherBase(KnownProgram currentProduct, Func<IEnumerable<DataSourceWithNamingRule>> datasources, Func<Action<ISwitcherProgram>> comparisonProjectAction = null)
            {
                CurrentProgram = currentProduct;
                m_DataSources = datasources;
                m_ComparisonProjectAction = comparisonProjectAction;
            }

            /// <summary>
            /// Single-source overload: wraps the supplier so each call yields a one-element list;
            /// the supplier runs on every enumeration, not at construction.
            /// </summary>
            public ProductSwitcherBase(KnownProgram currentProduct, Func<DataSourceWithNamingRule> datasource, Func<Action<ISwitcherProgram>> comparisonProjectAction = null)
                : this(currentProduct, () => new List<DataSourceWithNamingRule> { datasource() }, comparisonProjectAction)
            {
            }

            private const string c_Source = "source";
            private const string c_Target = "target";
            private const string c_Project = "project";

            /// <summary>
            /// Example: Named with the name Sales gives 'Sales' in single quotes, Named with null
            /// gives '' because null concatenates as empty, and the name is ignored for Source and
            /// Target.
            /// </summary>
            private static string MakeName(SourceType sourceType, string name = null)
            {
                switch (sourceType)
                {
                    case SourceType.Source:
                        return c_Source;

                    case SourceType.Target:
                        return c_Target;

                    case SourceType.Named:
                        return "'" + name + "'";

                    default:
                        // Reached only for an integer cast to SourceType outside its three defined
                        // members.
                        throw new Exception("Invalid value for SourceType");
                }
            }

            [DoNotCaptureVariables]
            public IEnumerable<IProductSwitcherContext> GetCurrentContexts()
            {
                // As an iterator, none of this runs until enumeration begins, and all of it runs
                // again on each new enumeration.
                var switcherProgramCallback = m_ComparisonProjectAction?.Invoke();
                if (switcherProgramCallback != null)
                    yield return new SwitcherContext(c_Project, ProductContextTypes.ComparisonProject, switcherProgramCallback);

                var datasourceInputList = m_DataSources().ToList();
                foreach (var datasourceInput in datasourceInputList)
                {
                    var datasource = datasourceInput.DataSource;
                    var sourceType = datasourceInput.SourceType;

                    // The type tests are independent ifs rather than else-ifs, so a source
                    // matching several of these types yields one context per match, and a source
                    // matching none yields nothing.
                    if (datasource is LiveDatabaseSource liveDatabaseDataSource)
                        yield return new SwitcherContext(
                            MakeName(sourceType, liveDatabaseDataSource.DatabaseName),
                            ProductContextTypes.LiveDatabase,
                            () => new LiveDatabaseProductContext(
                                liveDatabaseDataSource.ServerName,
                                liveDatabaseDataSource.DatabaseName,
                                liveDatabaseDataSource.IntegratedSecurity,
                                liveDatabaseDataSource.UserName,
                                liveDatabaseDataSource.Password));

                    // Only the live database case passes a name to MakeName; every other kind
                    // labelled Named gets the empty quoted label ''.
                    if (datasource is SourceControlDataSource sourceControlDataSource)
                    {
                        yield return new SwitcherContext(
                            MakeName(sourceType),
                            ProductContextTypes.SourceControl,
                            () =>
                                {
                                    // Serialisation runs inside the lambda on the captured object,
                                    // so the XML reflects its state when the context data is
                                    // requested, not when the context was listed.
                                    var type = typeof(SourceControlDataSource);
                                    var xmlSerializeFormatter = new XMLSerializeFormatter();
                                    xmlSerializeFormatter.AddType(type.FullName, type);
                                    var writer = new StringWriter();
#pragma warning disable 618          // Transitionary until all serialization is moved
                                    // The data source's Version is passed along with the object to
                                    // this obsolete overload, which is why the warning is
                                    // suppressed around the call.
                                    xmlSerializeFormatter.SerializeRootObject(writer, type.Name, sourceControlDataSource,
                                        sourceControlDataSource.Version);
#pragma warning restore 618
                                    return new SourceControlProductContext(writer.ToString()); 
                                });
                    }

                    if (datasource is SnapshotSource snapshotDataSource)
                        yield return new SwitcherContext(
                            MakeName(sourceType),
                            ProductContextTypes.Snapshot,
                            () => new SnapshotProductContext(snapshotDataSource.FileName));

                    if (datasource is BackupDatabaseSource backupDataSource)
                        yield return new SwitcherContext(
                            MakeName(sourceType),
                            ProductContextTypes.Backup,
                            () =>
                                {
                                    // Only the BackupSet is serialised; files and passwords travel
                                    // as separate context fields, matching how
                                    // ProductContextToProjectMapping rebuilds the
                                    // BackupDatabaseSource.
                                    var type = typeof(BackupSet);
                                    var xmlSerializeFormatter = new XMLSerializeFormatter();
                                    xmlSerializeFormatter.AddType(type.FullName, type);
                                    var writer = new StringWriter();
#pragma warning disable 618          // Transitionary until all serialization is moved
                                    xmlSerializeFormatter.SerializeRootObject(writer, type.Name, backupDataSource.BackupSet,
                                        backupDataSource.Version);
#pragma warning restore 618

                                    return new BackupProductContext(
                                        backupDataSource.Files, 
                                        backupDataSource.Passwords,  
                                        writer.ToString());
                                });

                    // A folder source becomes a scripts folder context carrying just its path,
                    // which the mapping turns back into a FolderDataSource.
                    if (datasource is FolderDataSource scriptsFolderDataSource)
                        yield return new SwitcherContext(
                            MakeName(sourceType),
                            ProductContextTypes.ScriptsFolder,
                            () => new ScriptsFolderProductContext(scriptsFolderDataSource.Path));

                }
            }
        }
}
