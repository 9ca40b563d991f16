/*
 * Holds a whole data-generation project: its data source, its database model, the SDGTables with
 * their fields, the options, the pre- and post-scripts, and the messages. Comparison and copying
 * go through XML serialization. ToBytes first runs PreSerialize, which saves each generated
 * field's live generator settings into its GeneratorDetails, and then writes the project. Clone
 * reads those bytes back into a new object, and Equals compares the bytes. CanGenerateData and
 * AllMessages gather messages from the project and from included tables and their fields only. The
 * project owns its Database and disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGProject : IZalriLioSerializable, IDisposable
    {
        private Database m_Database;

        public SDGProject()
        {
            SDGMessages = new SDGMessages();
            ServerName = String.Empty;
            LoadedAllAssemblies = false;
        }

        /// <summary>
        /// this() runs first, so the messages and ServerName are set up. The table collection then
        /// takes its case sensitivity from the database, which must not be null.
        /// </summary>
        internal SDGProject(SDGProjectInitialization miniProject, Database database)
            : this()
        {
            DataSource = miniProject.DataSource;
            m_Database = database;
            IsSqlDataRefreshStyleProject = miniProject.IsDataRefresh;
            ProjectOptions = miniProject.ProjectOptions;
            PreScripts = miniProject.PreScripts;
            PostScripts = miniProject.PostScripts;
            SDGTables = new SDGTables() { CaseSensitive = m_Database.CaseSensitive };
        }

        internal BuiltInCLRTypeUtils BuiltInCLRTypeUtils { get; set; }

        internal bool LoadedAllAssemblies { get; set; }

        public string ServerName { get; internal set; } = String.Empty;

        public IDataSource DataSource { get; internal set; }

        public bool IsSqlDataRefreshStyleProject { get; set; }

        /// <summary>
        /// The project owns the database: a different incoming database causes the old one to be
        /// disposed. The setter reads CaseSensitive from the new value, so both the value and
        /// SDGTables must be non-null.
        /// </summary>
        public Database Database
        {
            get { return m_Database; }
            internal set
            {
                if (m_Database != null && m_Database != value)
                {
                    m_Database.Dispose();
                    m_Database = null;
                }
                m_Database = value;
                SDGTables.CaseSensitive = m_Database.CaseSensitive;
            }
        }

        public string DatabaseName { get; internal set; }

        /// <summary>
        /// False if the project has errors. Otherwise it is true only when at least one table is
        /// included and no included table or field of one has errors. For example, two included
        /// tables where one field of the second has an error give false. Errors on excluded tables
        /// are ignored.
        /// </summary>
        public bool CanGenerateData
        {
            get
            {
                bool bReturn = false;
                if (SDGMessages.NumberOfErrors == 0)
                {
                    foreach (SDGTable table in SDGTables)
                    {
                        if (table.Included)
                        {
                            bReturn = true;
                            if (table.SDGMessages.NumberOfErrors > 0)
                            {
                                bReturn = false;
                                break;
                            }
                            if (table.SDGFields.Any(@field => @field.SDGMessages.NumberOfErrors > 0))
                            {
                                return false;
                            }
                        }
                    }
                }
                return bReturn;
            }
        }

        /// <summary>
        /// Also true when there are no tables at all.
        /// </summary>
        public bool AreNoTablesIncluded => SDGTables.All(table => !table.Included);

        public SDGTables SDGTables { get; private set; }

        public ProjectOptions ProjectOptions { get; internal set; }

        /// <summary>
        /// Builds a new collection on every read. It holds the project's messages plus those of
        /// each included table and that table's fields.
        /// </summary>
        public SDGMessages AllMessages
        {
            get
            {
                var sdgMessages = new SDGMessages();
                sdgMessages.AddSDGMessages(SDGMessages);
                foreach (SDGTable table in SDGTables)
                {
                    if (table.Included)
                    {
                        sdgMessages.AddMessages(table.SDGMessages);
                        foreach (SDGField @field in table.SDGFields)
                        {
                            sdgMessages.AddSDGMessages(@field.SDGMessages);
                        }
                    }
                }
                return sdgMessages;
            }
        }

        public SQLScripts PreScripts { get; internal set; }

        public SQLScripts PostScripts { get; internal set; }

        public SDGMessages SDGMessages { get; private set; } = new SDGMessages();


        #region IDisposable Members

        public void Dispose()
        {
            m_Database?.Dispose();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Serializes this project with its current generator settings and reads the bytes back
        /// into a new object. Only what Serialize writes is carried over, so Database, Name,
        /// DatabaseName and ServerName are not copied. ToBytes also rewrites this project's
        /// GeneratorDetails.
        /// </summary>
        public SDGProject Clone(DataGeneratorController controller)
        {
            using (var stream = new MemoryStream(ToBytes(controller.GeneratorManager)))
            using (var streamReader = new StreamReader(stream))
            {
                return (SDGProject)GetSerializer().DeserializeRootObject(streamReader, typeof(SDGProject).Name, typeof(SDGProject).Name);
            }
        }

        /// <summary>
        /// Tests if two projects are the same by comparing bytes of serialisation
        /// </summary>
        /// <returns>True if the bytes are the same, false otherwise.</returns>
        public bool Equals(SDGProject other, DataGeneratorController controller)
        {
            // Both sides run PreSerialize before the bytes are compared. The comparison is exact,
            // so table order and option values all count.
            var thisBytes = ToBytes(controller.GeneratorManager);
            var otherBytes = other.ToBytes(controller.GeneratorManager);
            return thisBytes.SequenceEqual(otherBytes);
        }

        /// <summary>
        /// Tests if two projects are the same by comparing bytes of serialisation,
        /// Ignoring the live database credentials if they are both marked as using an unsaved Password.
        /// </summary>
        /// <returns>True if the bytes are the same, false otherwise.</returns>
        public bool EqualsIgnoringUnsavedPassword(SDGProject other, DataGeneratorController controller)
        {
            var thisDatabase = DataSource as LiveDatabaseSource;
            var otherDatabase = other.DataSource as LiveDatabaseSource;

            // Clones are changed so the live projects keep their passwords. If only one side has
            // an unsaved password, the plain byte comparison applies.
            if (thisDatabase != null && thisDatabase.PasswordIsUnsaved() && 
                otherDatabase != null && otherDatabase.PasswordIsUnsaved())
            {
                var clone = Clone(controller);
                ((LiveDatabaseSource) clone.DataSource).Password = null;
                var otherClone = other.Clone(controller);
                ((LiveDatabaseSource) otherClone.DataSource).Password = null;
                return clone.Equals(otherClone, controller);
            }
            return Equals(other, controller);
        }

        /// <summary>
        /// Clears every table and field flag and returns true if any was set. The |= operator does
        /// not short-circuit, so clearing continues after the first flag that was set.
        /// </summary>
        public bool ClearAllSchemaChangedFlags()
        {
            var bSchemaChanged = false;
            foreach (var sdgTable in SDGTables)
            {
                bSchemaChanged |= sdgTable.SchemaChanged;
                sdgTable.SchemaChanged = false;
                foreach (var sdgField in sdgTable.SDGFields)
                {
                    bSchemaChanged |= sdgField.SchemaChanged;
                    sdgField.SchemaChanged = false;
                }
            }

            return bSchemaChanged;
        }

        public void ExcludeAll()
        {
            foreach (SDGTable table in SDGTables)
            {
                table.Included = false;
            }
        }

        public void IncludeAll()
        {
            foreach (SDGTable table in SDGTables)
            {
                table.Included = true;
            }
        }

        /// <summary>
        /// PreSerialize runs first so the bytes reflect each generator's current properties rather
        /// than the details last loaded.
        /// </summary>
        internal byte[] ToBytes(GeneratorManager generatorManager)
        {
            PreSerialize(generatorManager);


            var formatter = GetSerializer();
            using (var stream = new MemoryStream())
            using (var streamWriter = new StreamWriter(stream))
            {
                formatter.SerializeRootObject(streamWriter, typeof(SDGProject).Name, this, Version);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Only fields typed Generated are updated. The manager returns the details object that
        /// replaces the field's own.
        /// </summary>
        internal void PreSerialize(GeneratorManager generatorManager)
        {
            foreach (var sdgTable in SDGTables)
            {
                foreach (var sdgField in sdgTable.SDGFields)
                {
                    if (sdgField.SDGFieldType == SDGFieldType.Generated)
                        sdgField.GeneratorDetails = generatorManager.SaveGeneratorProperties(sdgField.Generator,
                                                                                             sdgField.GeneratorDetails);
                }
            }
        }

        /// <summary>
        /// Registers the root element name so that DeserializeRootObject can map it back to
        /// SDGProject.
        /// </summary>
        private static XMLSerializeFormatter GetSerializer()
        {
            var formatter = new XMLSerializeFormatter();
            formatter.AddType(typeof(SDGProject).Name, typeof(SDGProject));
            return formatter;
        }

        #endregion

        #region IZalriLioSerializable Members

        /// <summary>
        /// Version 2 adds the IsRefresh entry, and Deserialize accepts both 1 and 2.
        /// </summary>
        public int Version
        {
            get { return 2; }
        }

        public SDGProjectInitialization ProjectInitialization
        {
            get
            {
                return new SDGProjectInitialization(this).Clone();
            }
        }

        public string Name { get; internal set; }

        /// <summary>
        /// Generator types are registered through the type manager so that any GeneratorDetails
        /// subtype inside the tables can be read. The name "SQLScripts" maps to
        /// List&lt;SQLScript&gt;.
        /// </summary>
        private static void AddTypes(ISerializeFormatter formatter)
        {
            GeneratorTypeManager.TypeManager.AddSerializableTypes(formatter);

            formatter.AddType("LiveDatabaseSource", typeof(LiveDatabaseSource));
            formatter.AddType("SnapshotSource", typeof(SnapshotSource));
            formatter.AddType("List<SDGTable>", typeof(List<SDGTable>));
            formatter.AddType("SDGTable", typeof(SDGTable));
            formatter.AddType("ProjectOptions", typeof(ProjectOptions));
            formatter.AddType("SQLScript", typeof(SQLScript));
            formatter.AddType("SQLScripts", typeof(List<SQLScript>));
        }

        /// <summary>
        /// IsSqlDataRefreshStyleProject is reset to false before the version check. As a result,
        /// version 1 files and unknown versions both leave it false. Unknown versions return false
        /// and leave every other member unchanged.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            var bReturn = false;
            AddTypes(formatter);

            IsSqlDataRefreshStyleProject = false;

            if (nVersionId == 1 || nVersionId == 2)
            {
                // Falls back to the "DataSourceIn" key when no "DataSource" entry is read.
                DataSource = (IDataSource)formatter.ReadObject("DataSource") ?? (IDataSource)formatter.ReadObject("DataSourceIn");
                SDGTables = new SDGTables((List<SDGTable>)formatter.ReadList("Tables"));
                ProjectOptions = (ProjectOptions)formatter.ReadObject("ProjectOptions");

                var preScripts = (List<SQLScript>)formatter.ReadList("PreScripts");
                // A missing script list becomes an empty collection rather than null.
                PreScripts = preScripts != null ? new SQLScripts(preScripts) : new SQLScripts();

                var postScripts = (List<SQLScript>)formatter.ReadList("PostScripts");
                PostScripts = postScripts != null ? new SQLScripts(postScripts) : new SQLScripts();

                if (nVersionId == 2)
                    IsSqlDataRefreshStyleProject = formatter.ReadBool("IsRefresh");


                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// Always writes the version 2 layout, including IsRefresh, with the same keys that
        /// Deserialize reads.
        /// </summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            // Throws if DataSource or ProjectOptions is null, and the data source is expected to
            // implement IZalriLioSerializable.
            formatter.Write("DataSource", DataSource.GetType(), DataSource,
                            ((IZalriLioSerializable)DataSource).Version);
            // Tables and scripts are written through their SerializationList views, cast to a
            // non-generic IList for the formatter.
            formatter.Write("Tables", (System.Collections.IList) SDGTables.SerializationList);
            formatter.Write("ProjectOptions", ProjectOptions.GetType(), ProjectOptions,
                            ProjectOptions.Version);
            formatter.Write("PreScripts", (System.Collections.IList) PreScripts.SerializationList);
            formatter.Write("PostScripts", (System.Collections.IList) PostScripts.SerializationList);
            formatter.Write("IsRefresh", IsSqlDataRefreshStyleProject);
        }

        #endregion
    }
}
