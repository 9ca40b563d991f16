/*
 * Wraps the shared object explorer so callers can hook its events to the DTE2 application and
 * select a database node by server, database and connection string. HookUpEvents and Dispose are
 * paired through m_EventsHookedUp, so UnHookEvents runs only after a hook, and a second Dispose
 * does nothing.
 */
using EnvDTE80;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    internal class ObjectExplorerSelectionService : IObjectExplorerSelectionService, IDisposable
    {
        private readonly DTE2 m_Application;
        private readonly ISharedSsmsObjectExplorer m_SharedSmmsObjectExplorer;
        private bool m_EventsHookedUp;

        public ObjectExplorerSelectionService(
            DTE2 application,
            ISharedSsmsObjectExplorer sharedSmmsObjectExplorer)
        {
            m_Application = application;
            m_SharedSmmsObjectExplorer = sharedSmmsObjectExplorer;
        }

        public void HookUpEvents()
        {
            m_SharedSmmsObjectExplorer.HookUpEvents(m_Application);
            m_EventsHookedUp = true;
        }

        public void Dispose()
        {
            if (m_EventsHookedUp)
            {
                m_SharedSmmsObjectExplorer.UnHookEvents();
                m_EventsHookedUp = false;
            }
        }

        public void Select(string serverName, string databaseName, string connectionString)
        {
            m_SharedSmmsObjectExplorer.Select(new DatabaseName(serverName, databaseName), connectionString);
        }

        public void Select(ObjectExplorerSelector selector)
        {
            // This overload only unpacks the selector's server, database and connection string
            // into the string overload.
            Select(selector.ServerName, selector.DatabaseName, selector.ConnectionString);
        }
    }
}
