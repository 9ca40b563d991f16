using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting
{
    /// <summary>
    /// An error reporter that passes each error on to the handlers registered with it.
    /// </summary>
    public class BackgroundErrorReporterBase : ErrorReporterBase
    {
        private readonly object m_HandlersLock = new object();
        private readonly List<Action<ErrorEvent>> m_Handlers = new List<Action<ErrorEvent>>();

        public BackgroundErrorReporterBase(ILogger logger) : base(logger)
        {
        }

        public void RegisterHandler(Action<ErrorEvent> handler)
        {
            lock (m_HandlersLock)
                m_Handlers.Add(handler);
        }

        public void UnRegisterHandler(Action<ErrorEvent> handler)
        {
            lock (m_HandlersLock)
                m_Handlers.Remove(handler);
        }

        protected override void ReportError(ErrorEvent errorEvent)
        {
            List<Action<ErrorEvent>> handlers;
            lock (m_HandlersLock)
                handlers = new List<Action<ErrorEvent>>(m_Handlers);
            foreach (var handler in handlers)
                handler(errorEvent);
        }
    }
}
