/*
 * Live data source described by host, port and either a SID or a service name, rather than by a
 * TNS alias. It turns those fields into the Data Source text for the inherited ConnectionString
 * and reports them as a manual database identifier. It serializes them after the base class's
 * entries. UseSid decides, through InstanceName, whether Sid or ServiceName is used.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    [Serializable]
    public sealed class LiveManualDataSource : LiveDataSource
    {


        private string m_HostName = "";
        private uint m_Port;
        private bool m_UseSid;
        private string m_Sid = "";
        private string m_ServiceName = "";

        public LiveManualDataSource()
        {
            // New sources start at localhost:1521 with SID xe, and because these go through the
            // setters they also mark the source dirty.
            HostName = "localhost";
            Port = 1521;
            UseSid = true;
            Sid = "xe";
        }

        private LiveManualDataSource(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // By now the base constructor has read the credential entries. Null stored strings
            // become empty.
            HostName = info.GetString("hostName") ?? "";
            Port = info.GetUInt32("port");
            UseSid = info.GetBoolean("useSid");
            Sid = info.GetString("sid") ?? "";
            ServiceName = info.GetString("serviceName") ?? "";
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
        /// The identifier of this database.
        /// </summary>
        public override IDatabaseIdentifier GetDatabaseIdentifier()
        {
            return new DatabaseIdentifierManual(HostName, InstanceName, false);
        }       

        /// <summary>
        /// The Sid or Service Name of the database instance
        /// </summary>
        private string InstanceName
        {
            get { return UseSid ? Sid : ServiceName; }
        }

        public string HostName
        {
            get { return m_HostName; }
            set
            {
                if (m_HostName == value) return;
                m_HostName = value;
                IsDirty = true;
            }
        }

        public uint Port
        {
            get { return m_Port; }
            set
            {
                if (m_Port == value) return;
                m_Port = value;
                IsDirty = true;
            }
        }

        public bool UseSid
        {
            get { return m_UseSid; }
            set
            {
                if (m_UseSid == value) return;
                m_UseSid = value;
                IsDirty = true;
            }
        }

        public string Sid
        {
            get { return m_Sid; }
            set
            {
                if (m_Sid == value) return;
                m_Sid = value;
                IsDirty = true;
            }
        }

        public string ServiceName
        {
            get { return m_ServiceName; }
            set
            {
                if (m_ServiceName == value) return;
                m_ServiceName = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Neither flag is serialized, and setting either one does not mark the source dirty.
        /// </summary>
        public bool DirectConnection { get; set; }

        public bool ForceServiceName { get; set; }

        public override string GetDataSourceString()
        {
            // ForceServiceName takes precedence over DirectConnection. InstanceName still follows
            // UseSid, so with UseSid set the SID value is sent as the service name.
            if(ForceServiceName)
                return string.Format("{0};Port={1};Service Name={2};Direct=true", HostName, Port, InstanceName);
            if(DirectConnection)
            {
                // For example, host db1, port 1521 and SID xe give
                // db1;Port=1521;SID=xe;Direct=true.
                string connectionType = UseSid ? "SID" : "SERVICE NAME";
                return string.Format("{0};Port={1};{2}={3};Direct=true", HostName, Port, connectionType, InstanceName);
            }
            // Without either flag, a TNS connect descriptor is built. This form writes
            // SERVICE_NAME with an underscore, while the direct form uses SERVICE NAME.
            return "\r\n" +
                   "(DESCRIPTION =\r\n" +
                   "  (ADDRESS_LIST =\r\n" +
                   "    (ADDRESS = (PROTOCOL = TCP)(HOST = " + HostName + ")(PORT = " + Port + "))\r\n" +
                   "  )\r\n" +
                   "  (CONNECT_DATA =\r\n" +
                   "    (" + (UseSid ? "SID" : "SERVICE_NAME") + " = " + InstanceName + ")\r\n" +
                   "  )\r\n" +
                   ")";
        }


        /// <summary>
        /// Entry names must match those read in the private constructor.
        /// </summary>
        protected override void GetObjectData(
            SerializationInfo info)
        {
            base.GetObjectData(info);

            info.AddValue("hostName", HostName);
            info.AddValue("port", Port);
            info.AddValue("useSid", UseSid);
            info.AddValue("sid", Sid);
            info.AddValue("serviceName", ServiceName);
        }
    }
}
