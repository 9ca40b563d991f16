/*
 * Turns a saved switcher product context back into a SQL data source, and defines the pairing of a
 * data source with its source type that the product switcher consumes. Dispatch is on the
 * context's class-name string, after which the context is cast to the matching type. Live
 * database, scripts folder and snapshot contexts are rebuilt from plain fields, while backup and
 * source control contexts carry XML that is deserialised with the legacy formatter. An
 * unrecognised name, or a name whose cast fails, ends in a generic exception naming the context's
 * runtime type.
 */
using System;
using System.IO;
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
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.HoneycombProjectContextMapping
{
    /// <summary>
    /// Data source with its naming rule
    /// </summary>
    public class DataSourceWithNamingRule
    {
        /// <summary>
        /// Data source
        /// </summary>
        public IDataSource DataSource { get; }

        /// <summary>
        /// Source type
        /// </summary>
        public ProductSwitcherBase.SourceType SourceType { get; }

        /// <summary>
        /// Constructor for the <c>DataSourceWithNamingRule</c> object
        /// </summary>
        public DataSourceWithNamingRule(IDataSource dataSource, ProductSwitcherBase.SourceType sourceType)
        {
            DataSource = dataSource;
            SourceType = sourceType;
        }
    }

    /// <summary>
    /// Reverse of ProductSwitcherBase.GetCurrentContexts: each case reads back the context type
    /// that the switcher builds for the same kind of data source.
    /// </summary>
    public static class ProductContextToProjectMapping
    {
        [DoNotCaptureVariables]
        public static IDataSource DataSourceFromProductContext(ProductContext contextData)
        {
            var productContextClassName = contextData.ProductContextClassName;

            // Matching on the stored class name rather than the runtime type means a context whose
            // name and type disagree fails the cast check and reaches the final throw.
            switch (productContextClassName)
            {
                case "LiveDatabaseProductContext":
                {
                    var productContext = contextData as LiveDatabaseProductContext;
                    if (productContext != null)
                    {
                        var serialised = productContext;
                        // IntegratedSecurity true maps to Windows authentication and false to SQL
                        // authentication; the user name and password are copied either way.
                        return new LiveDatabaseSource
                            {
                                DatabaseName = serialised.Database,
                                Password = serialised.Password,
                                ServerName = serialised.Server,
                                UserName = serialised.Username,
                                AuthenticationType = serialised.IntegratedSecurity ? AuthenticationType.Windows : AuthenticationType.Sql
                            };
                    }
                }
                    // Reached only when the name matched but the cast failed; break leads to the
                    // exception at the end.
                    break;

                case "ScriptsFolderProductContext":
                {
                    var productContext = contextData as ScriptsFolderProductContext;
                    if (productContext != null)
                    {
                        var serialised = productContext;
                        return new FolderDataSource(serialised.Path);
                    }
                }
                    break;

                case "BackupProductContext":
                {
                        var productContext = contextData as BackupProductContext;
                        if (productContext != null)
                        {
                            var serialised = productContext;

                            // Need to deserialise the backupset if it is there
                            var backupsetType = typeof(BackupSet);
                            // BackupSet is registered under its full name before the root object,
                            // identified by the short and full type names, is read from the
                            // serialised string.
                            var xmlSerializeFormatter = new XMLSerializeFormatter();
                            xmlSerializeFormatter.AddType(backupsetType.FullName, backupsetType);
                            var backupSet = xmlSerializeFormatter.DeserializeRootObject(new StringReader(serialised.SerializedBackupSet), backupsetType.Name, backupsetType.FullName) as BackupSet;

                            // A result that is null or not a BackupSet raises InvalidDataException
                            // instead of passing a null backup set on to the data source.
                            if (backupSet == null)
                            {
                                throw new InvalidDataException("Could not deserialize part of context as BackupSet");
                            }

                            // Files and passwords come straight from the context; only the backup
                            // set needed deserialising.
                            return new BackupDatabaseSource(serialised.Files, serialised.Passwords, backupSet);
                        }
                    }

                    break;

                case "SnapshotProductContext":
                {
                        var productContext = contextData as SnapshotProductContext;
                        if (productContext != null)
                        {
                            var serialised = productContext;
                            return new SnapshotSource(serialised.SnapshotFilename);
                        }
                    }

                    break;

                case "SourceControlProductContext":
                {
                        var productContext = contextData as SourceControlProductContext;
                        if (productContext != null)
                        {
                            var serialised = productContext;

                            // Need to deserialise the datasource object if it is there
                            var datasourceType = typeof(SourceControlDataSource);
                            // Same register-then-deserialise steps as the backup case, but here
                            // the deserialised object is itself the returned data source.
                            var xmlSerializeFormatter = new XMLSerializeFormatter();
                            xmlSerializeFormatter.AddType(datasourceType.FullName, datasourceType);
                            var dataSource = xmlSerializeFormatter.DeserializeRootObject(new StringReader(serialised.SerializedSourceControlDataSource), datasourceType.Name, datasourceType.FullName) as SourceControlDataSource;

                            if (dataSource == null)
                            {
                                throw new InvalidDataException("Could not deserialize context as SourceControlDataSource");
                            }

                            return dataSource;
                        }
                    }

                    break;
            }

            // Covers both an unknown class name and a known name whose cast failed; the message
            // uses the runtime type name, which can differ from the stored class name.
            throw new Exception("Unable to handle switcher context type " + contextData.GetType().Name);
        }
    }
}
