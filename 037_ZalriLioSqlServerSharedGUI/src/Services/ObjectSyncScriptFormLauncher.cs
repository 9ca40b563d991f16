using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SqlServer.SharedGUI.Forms;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The differences grids' "View object deployment script": the current comparison's
    /// synchronization state, in the current direction, scripts the row's difference alone, and
    /// ObjectSyncScriptForm shows it. (Written from the callers.)
    /// </summary>
    public class ObjectSyncScriptFormLauncher : IObjectSyncScriptFormLauncher
    {
        private readonly ICurrentProjectService m_CurrentProjectService;
        private readonly IApplicationConfiguration m_ApplicationConfiguration;

        public ObjectSyncScriptFormLauncher(ICurrentProjectService currentProjectService, IApplicationConfiguration applicationConfiguration)
        {
            m_CurrentProjectService = currentProjectService;
            m_ApplicationConfiguration = applicationConfiguration;
        }

        public void DisplayObjectSyncScriptForm(object differenceRow)
        {
            var row = (IDifferenceRow)differenceRow;
            using (var form = new ObjectSyncScriptForm(m_ApplicationConfiguration.DialogueIcon, row.LFullyQualifiedName ?? row.RFullyQualifiedName, GetObjectSyncScript(row)))
                form.ShowDialog();
        }

        public ExecutionBlock GetObjectSyncScript(IDifferenceRow row)
        {
            return new SqlServerSynchronizationState((SqlServerComparisonState)m_CurrentProjectService.ComparisonState,
                m_CurrentProjectService.SynchronizationDirection).GetObjectScript(row);
        }
    }
}
