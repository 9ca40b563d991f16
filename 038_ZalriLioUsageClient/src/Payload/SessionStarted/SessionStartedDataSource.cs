/*
 * Builds the session-started payload from a single host-machine child source, which the factory
 * supplies in the constructor.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    internal sealed class SessionStartedDataSource : PayloadDataSourceBase
    {
        private readonly IPayloadDataSource m_HostMachine;

        public SessionStartedDataSource(IPayloadDataSourceFactory factory, OnDataError onErrorAction) : base(false, onErrorAction)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_HostMachine = factory.CreateDataSource(DataSourceType.HostMachine, onErrorAction);
        }

        protected override PayloadData GetDataImpl()
        {
            // If the child source is null or returns null, an empty PayloadData with both views
            // null is used, so the hostMachine key always has a value.
            return new PayloadData(new Dictionary<string, PayloadData>
            {
                { "hostMachine", m_HostMachine?.GetData() ?? new PayloadData(null, null) }
            });
        }
    }
}
