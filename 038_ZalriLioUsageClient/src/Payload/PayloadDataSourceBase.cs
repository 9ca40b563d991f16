using System;

namespace ZalriLio.Usage.Client.Payload
{
    /// <summary>
    /// Base of the data sources. With addGlobalTryCatch an exception from GetDataImpl goes to the
    /// error action and the source reports null; without it the exception reaches the caller.
    /// Single values are read through GetDataSafely, which reports a failure and gives the
    /// fallback instead.
    /// </summary>
    internal abstract class PayloadDataSourceBase : IPayloadDataSource
    {
        private readonly bool m_AddGlobalTryCatch;
        private readonly OnDataError m_OnErrorAction;

        protected PayloadDataSourceBase(bool addGlobalTryCatch, OnDataError onErrorAction)
        {
            m_AddGlobalTryCatch = addGlobalTryCatch;
            m_OnErrorAction = onErrorAction;
        }

        protected PayloadDataSourceBase(bool addGlobalTryCatch, Action<Exception> onErrorAction)
            : this(addGlobalTryCatch, onErrorAction == null ? null : new OnDataError(onErrorAction))
        {
        }

        public PayloadData GetData()
        {
            if (!m_AddGlobalTryCatch)
            {
                return GetDataImpl();
            }

            try
            {
                return GetDataImpl();
            }
            catch (Exception e)
            {
                OnError(e);
                return null;
            }
        }

        protected abstract PayloadData GetDataImpl();

        protected T GetDataSafely<T>(Func<T> getData, T fallbackData = default(T))
        {
            try
            {
                return getData();
            }
            catch (Exception e)
            {
                OnError(e);
                return fallbackData;
            }
        }

        /// <summary>
        /// A failure gives an empty PayloadData, so callers can read Summary and Detailed; a null
        /// returned by getData itself stays null.
        /// </summary>
        protected PayloadData GetPayloadDataSafely(Func<PayloadData> getData)
        {
            return GetDataSafely(getData, new PayloadData(null, null));
        }

        private void OnError(Exception exception)
        {
            m_OnErrorAction?.Invoke(exception);
        }
    }
}
