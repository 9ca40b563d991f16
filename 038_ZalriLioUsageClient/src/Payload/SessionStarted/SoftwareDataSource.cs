/*
 * Aggregates the software payload from five child sources. All of them are created through the
 * factory in the constructor with the same error callback, and GetDataImpl queries each in turn
 * under its own key.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    internal sealed class SoftwareDataSource : PayloadDataSourceBase
    {
        private readonly IPayloadDataSource m_OperatingSystem;
        private readonly IPayloadDataSource m_DotNet;
        private readonly IPayloadDataSource m_Localization;
        private readonly IPayloadDataSource m_Security;
        private readonly IPayloadDataSource m_ProcessInformation;

        /// <summary>
        /// A null factory throws ArgumentNullException before any child is created.
        /// </summary>
        public SoftwareDataSource(IPayloadDataSourceFactory factory, OnDataError onError) : base(false, onError)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_OperatingSystem = factory.CreateDataSource(DataSourceType.OperatingSystem, onError);
            m_DotNet = factory.CreateDataSource(DataSourceType.DotNet, onError);
            m_Localization = factory.CreateDataSource(DataSourceType.Localization, onError);
            m_Security = factory.CreateDataSource(DataSourceType.Security, onError);
            m_ProcessInformation = factory.CreateDataSource(DataSourceType.ProcessInformation, onError);
        }


        protected override PayloadData GetDataImpl()
        {
            // Unlike SessionStartedDataSource, a null child or null result is stored here as a
            // null value rather than replaced. Every key is always present, but its value may be
            // null.
            return new PayloadData(
                new Dictionary<string, PayloadData>
                {
                    { "dotNet", m_DotNet?.GetData() },
                    { "localization", m_Localization?.GetData() },
                    { "operatingSystem", m_OperatingSystem?.GetData() },
                    { "processInformation", m_ProcessInformation?.GetData() },
                    { "security", m_Security?.GetData() }
                }
            );
        }
    }
}
