using System;
using System.ComponentModel;

namespace ZalriLio.Update.Client.SoapUpdateServer
{
    /// <summary>
    /// Results of an asynchronous CheckForUpdates call, in the order the proxy's Invoke returns them.
    /// </summary>
    public class CheckForUpdatesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal CheckForUpdatesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (bool)results[0];
            }
        }

        public string xmlResponse
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (string)results[1];
            }
        }

        public string errorMessage
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (string)results[2];
            }
        }
    }

    /// <summary>
    /// Results of an asynchronous SetIgnore call.
    /// </summary>
    public class SetIgnoreCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SetIgnoreCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public bool Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (bool)results[0];
            }
        }

        public string errorMessage
        {
            get
            {
                RaiseExceptionIfNecessary();
                return (string)results[1];
            }
        }
    }
}
