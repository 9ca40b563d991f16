using System;
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    /// <summary>
    /// Collects the hardware-related sources under fixed keys: display, memory, processors and
    /// virtualizedEnvironment.
    /// </summary>
    internal sealed class HardwareDataSource : PayloadDataSourceBase
    {
        private readonly IPayloadDataSource m_Display;
        private readonly IPayloadDataSource m_Memory;
        private readonly IPayloadDataSource m_Processors;
        private readonly IPayloadDataSource m_VirtualizedEnvironment;

        public HardwareDataSource(IPayloadDataSourceFactory factory, OnDataError onError) : base(true, onError)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_Display = factory.CreateDataSource(DataSourceType.Display, onError);
            m_Memory = factory.CreateDataSource(DataSourceType.Memory, onError);
            m_Processors = factory.CreateDataSource(DataSourceType.Processors, onError);
            m_VirtualizedEnvironment = factory.CreateDataSource(DataSourceType.VirtualizedEnvironment, onError);
        }

        protected override PayloadData GetDataImpl()
        {
            return new PayloadData(
                new Dictionary<string, PayloadData>
                {
                    { "display", m_Display?.GetData() },
                    { "memory", m_Memory?.GetData() },
                    { "processors", m_Processors?.GetData() },
                    { "virtualizedEnvironment", m_VirtualizedEnvironment?.GetData() }
                }
            );
        }
    }
}
