/*
 * Data source backed by a folder of scripts. The folder path is its database identifier and its
 * only serialized value.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    [Serializable]
    public sealed class ScriptsFolderDataSource : DataSource, IScriptsFolderDataSource
    {
        /// <summary>
        /// Null is stored as an empty string. Unlike the live sources, this setter does not set
        /// IsDirty.
        /// </summary>
        public string Folder { get { return m_Folder; } set { m_Folder = value ?? string.Empty; } }
        private string m_Folder = string.Empty;

        public ScriptsFolderDataSource()
        {
        }

        /// <summary>
        ///  The kind of input.
        /// </summary>
        public override DataSourceType DataSourceType
        {
            get
            {
                return DataSourceType.Script;
            }
        }

        /// <summary>
        ///  DB identifier for output comparison.
        /// </summary>
        public override IDatabaseIdentifier GetDatabaseIdentifier()
        {
            // The identifier is rebuilt from Folder on each call.
            return new DatabaseIdentifierScriptsFolder(Folder, false);
        }

        private ScriptsFolderDataSource(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // A null stored folder becomes empty through the Folder setter.
            Folder = info.GetString("folder");
        }

        protected override void GetObjectData(
            SerializationInfo info)
        {
            base.GetObjectData(info);

            info.AddValue("folder", Folder);
        }
    }
}
