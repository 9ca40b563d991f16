/*
 * Records which external editor a deployment script is opened with, then hands the script to the
 * editor service to launch. The editor is looked up once here for the usage report and again
 * inside LaunchExternalEditor. The report is sent even when that second lookup finds no available
 * editor and nothing starts, so the reported name is the chosen or fallback editor, not proof of a
 * launch.
 */
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine.Facts;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings
{
    public class DeploymentScriptOpenerService : IDeploymentScriptOpenerService
    {
        private readonly IExternalEditorService m_ExternalEditorService;
        private readonly IFur m_Fur;

        public DeploymentScriptOpenerService(IFur fur, IExternalEditorService externalEditorService)
        {
            m_Fur = fur;
            m_ExternalEditorService = externalEditorService;
        }

        public void OpenScript(IDataSource target, string filename)
        {
            var editor = m_ExternalEditorService.GetExternalEditor();
            var properties = new FurPayload
            {
                {"external-editor", editor.Name}
            };
            m_Fur.ReportFeatureUsage(FeatureEventType.DeploymentScriptOpened, properties);
            m_ExternalEditorService.LaunchExternalEditor(target, filename);
        }
    }
}
