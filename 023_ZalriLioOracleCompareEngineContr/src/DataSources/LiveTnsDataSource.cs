/*
 * Live data source that reaches the database through a TNS network alias. The alias serves both as
 * the Data Source text for the inherited ConnectionString and as the value of its TNS database
 * identifier. OracleHome is stored and serialized alongside it.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    [Serializable]
    public sealed class LiveTnsDataSource : LiveDataSource, ILiveTnsDataSource
    {
        private string m_OracleHome = "";
        private string m_NetworkAlias = "";

        public LiveTnsDataSource()
        {
        }

        private LiveTnsDataSource(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // Runs after the base constructor has read the shared credential entries. Null stored
            // strings become empty.
            OracleHome = info.GetString("oracleHome") ?? "";
            NetworkAlias = info.GetString("networkAlias") ?? "";
        }

        /// <summary>
        ///  The kind of input.
        /// </summary>
        public override DataSourceType DataSourceType
        {
            get
            {
                return DataSourceType.LiveDatabase;
            }
        }

        /// <summary>
        ///  The identifier of this database.
        /// </summary>
        public override IDatabaseIdentifier GetDatabaseIdentifier()
        {
            return new DatabaseIdentifierTNS(Identifier, false);
        }

        /// <summary>
        /// The Network Alias from the TNSNames
        /// </summary>
        private string Identifier { get { return NetworkAlias; } }


        public string OracleHome
        {
            get { return m_OracleHome; }
            set
            {
                if (m_OracleHome == value) return;
                m_OracleHome = value;
                IsDirty = true;
            }
        }

        public string NetworkAlias
        {
            get { return m_NetworkAlias; }
            set
            {
                if (m_NetworkAlias == value) return;
                m_NetworkAlias = value;
                IsDirty = true;
            }
        }
        public override string GetDataSourceString()
        {
            // For example, alias ORCL makes ConnectionString start from Data Source=ORCL, so the
            // alias must be resolvable by the driver.
            return Identifier;
        }


        /// <summary>
        /// Names must match the keys read in the private constructor.
        /// </summary>
        protected override void GetObjectData(
            SerializationInfo info)
        {
            base.GetObjectData(info);

            info.AddValue("oracleHome", OracleHome);
            info.AddValue("networkAlias", NetworkAlias);
        }
    }
}
