/*
 * Bundles what a project starts from: the data source, options, pre-scripts, post-scripts and a
 * data-refresh flag. A static field remembers the last data source passed to
 * CacheServerAndDatabase, and the isDataRefresh-only constructor starts from a clone of it. Clone
 * and Equals both rely on ToBytes, which serializes the instance to XML in memory. Clone reads
 * those bytes back, and Equals compares them byte for byte. IsDataRefresh is neither written nor
 * read, so a clone has it false and Equals ignores it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SDGProjectInitialization : IZalriLioSerializable
    {
        /// <summary>
        /// Shared by all instances. CacheServerAndDatabase sets it, and the isDataRefresh-only
        /// constructor reads it.
        /// </summary>
        private static IDataSource s_CachedDataSource;

        /// <summary>
        /// Leaves every property null or false. Deserialize fills them in.
        /// </summary>
        public SDGProjectInitialization()
        {
        }

        /// <summary>
        /// Starts with default options and empty script lists, and makes dataSource the cached
        /// source for later instances.
        /// </summary>
        public SDGProjectInitialization(IDataSource dataSource, bool isDataRefresh)
        {
            DataSource = dataSource;
            ProjectOptions = new ProjectOptions();
            PreScripts = new SQLScripts();
            PostScripts = new SQLScripts();
            IsDataRefresh = isDataRefresh;

            CacheServerAndDatabase(DataSource);
        }

        /// <summary>
        /// Takes its values from an existing project. Only the data source may be replaced by a
        /// copy; the options and script collections below are the project's own objects, shared by
        /// reference.
        /// </summary>
        internal SDGProjectInitialization(SDGProject project)
        {
            DataSource = project.DataSource;
            var liveDatabaseSource = DataSource as LiveDatabaseSource;
            // Blanks the password on a copy of the source when it is not to be saved, so the
            // project's own source keeps it.
            if(liveDatabaseSource != null && !liveDatabaseSource.SavePassword)
            {
                DataSource = liveDatabaseSource.Clone();
                ((LiveDatabaseSource)DataSource).Password = string.Empty;
            }

            ProjectOptions = project.ProjectOptions;
            PreScripts = project.PreScripts;
            PostScripts = project.PostScripts;
            IsDataRefresh = project.IsSqlDataRefreshStyleProject;

            CacheServerAndDatabase(DataSource);
        }

        public bool IsDataRefresh
        {
            get; set;
        }

        /// <summary>
        /// Uses a clone of the cached source when one exists, so edits here do not change the
        /// cached object. Unlike the other constructors, it does not update the cache.
        /// </summary>
        public SDGProjectInitialization(bool isDataRefresh)
        {
            DataSource = new LiveDatabaseSource();
            if (s_CachedDataSource != null)
            {
                DataSource = s_CachedDataSource.Clone();
            }
            ProjectOptions = new ProjectOptions();
            PreScripts = new SQLScripts();
            PostScripts = new SQLScripts();
            IsDataRefresh = isDataRefresh;
        }

        public IDataSource DataSource
        {
            get;
            set;
        }

        public ProjectOptions ProjectOptions
        {
            get;
            set;
        }

        public SQLScripts PreScripts
        {
            get;
            set;
        }

        public SQLScripts PostScripts
        {
            get;
            set;
        }

        /// <summary>
        /// Always false for non-live sources such as snapshots, because the type check comes first.
        /// </summary>
        public bool PasswordIsMissing
        {
            get
            {
                return DataSource is LiveDatabaseSource && LiveDatabaseSourceExtensions.PasswordIsMissing((LiveDatabaseSource)DataSource);
            }
        }

        /// <summary>
        /// Ignores versionId and always returns true. Version is 0, and one layout is read.
        /// </summary>
        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            DataSource = (IDataSource)formatter.ReadObject("DataSource");
            ProjectOptions = (ProjectOptions)formatter.ReadObject("ProjectOptions");

            List<SQLScript> preScripts = (List<SQLScript>)formatter.ReadList("PreScripts");
            // If ReadList gives null, the result is an empty collection, so PreScripts and
            // PostScripts are never left null here.
            PreScripts = preScripts == null ? new SQLScripts() : new SQLScripts(preScripts);
            List<SQLScript> postScripts = (List<SQLScript>)formatter.ReadList("PostScripts");
            PostScripts = postScripts == null ? new SQLScripts() : new SQLScripts(postScripts);

            return true;
        }

        /// <summary>
        /// Calls GetType on DataSource and ProjectOptions, so both must be non-null.
        /// </summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("DataSource", DataSource.GetType(), DataSource, DataSource.Version);
            formatter.Write("ProjectOptions", ProjectOptions.GetType(), ProjectOptions,
                ProjectOptions.Version);
            // The underlying lists are written as IList to match ReadList in Deserialize, and the
            // "SQLScripts" name that AddTypes maps to List<SQLScript>.
            formatter.Write("PreScripts", (System.Collections.IList) PreScripts.SerializationList);
            formatter.Write("PostScripts", (System.Collections.IList) PostScripts.SerializationList);
        }

        public int Version
        {
            get { return 0; }
        }

        [DoNotCaptureVariables]
        public static void CacheServerAndDatabase(IDataSource dataSource)
        {
            s_CachedDataSource = dataSource;
        }

        /// <summary>
        /// A deep copy made by a serialize-then-deserialize round trip. Anything not serialized,
        /// such as IsDataRefresh, is lost.
        /// </summary>
        public SDGProjectInitialization Clone()
        {
            using(var memoryStream = new MemoryStream(ToBytes()))
            using(var streamReader = new StreamReader(memoryStream))
            {
                return (SDGProjectInitialization)GetSerializer().
                    DeserializeRootObject(streamReader, typeof(SDGProjectInitialization).Name, typeof(SDGProjectInitialization).Name);
            }
        }

        /// <summary>
        /// Two instances are equal when their serialized XML is identical, so script order matters.
        /// other must be non-null.
        /// </summary>
        public bool Equals(SDGProjectInitialization other)
        {
            var lhs = ToBytes();
            var rhs = other.ToBytes();

            return lhs.SequenceEqual(rhs);
        }

        /// <summary>
        /// A fresh formatter is built on each call, with only the root type registered. Field types
        /// are added by AddTypes during Serialize and Deserialize.
        /// </summary>
        private static XMLSerializeFormatter GetSerializer()
        {
            var xmlSerializeFormatter = new XMLSerializeFormatter();
            xmlSerializeFormatter.AddType(typeof(SDGProjectInitialization).Name, typeof(SDGProjectInitialization));
            return xmlSerializeFormatter;
        }

        /// <summary>
        /// Maps the names stored in the data to CLR types. Note that "SQLScripts" maps to
        /// List&lt;SQLScript&gt;, not to the SQLScripts class.
        /// </summary>
        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("LiveDatabaseSource", typeof(LiveDatabaseSource));
            formatter.AddType("SnapshotSource", typeof(SnapshotSource));
            formatter.AddType("List<SDGTable>", typeof(List<SDGTable>));
            formatter.AddType("ProjectOptions", typeof(ProjectOptions));
            formatter.AddType("SQLScript", typeof(SQLScript));
            formatter.AddType("SQLScripts", typeof(List<SQLScript>));
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "The memorystream and streamwriter get disposed within this method call.")]
        private byte[] ToBytes()
        {
            var serializer = GetSerializer();
            using(var memoryStream = new MemoryStream())
            using(var streamWriter = new StreamWriter(memoryStream))
            {
                serializer.SerializeRootObject(streamWriter, typeof(SDGProjectInitialization).Name, this, Version);
                return memoryStream.ToArray();
            }
        }
    }
}
