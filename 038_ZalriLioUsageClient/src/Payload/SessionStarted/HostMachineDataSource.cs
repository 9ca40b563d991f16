using System;
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    /// <summary>
    /// The machine the product runs on: its hardware and its software, each under its own key.
    /// </summary>
    internal sealed class HostMachineDataSource : PayloadDataSourceBase
    {
        private readonly IPayloadDataSource m_Hardware;
        private readonly IPayloadDataSource m_Software;

        public HostMachineDataSource(IPayloadDataSourceFactory factory, OnDataError onError) : base(true, onError)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_Hardware = factory.CreateDataSource(DataSourceType.Hardware, onError);
            m_Software = factory.CreateDataSource(DataSourceType.Software, onError);
        }

        protected override PayloadData GetDataImpl()
        {
            return new PayloadData(
                new Dictionary<string, PayloadData>
                {
                    { "hardware", m_Hardware?.GetData() },
                    { "software", m_Software?.GetData() }
                }
            );
        }
    }
}
