/*
 * Forwards revert and compare requests to the project-file launcher for schema and to the data
 * compare manager for data. Schema methods launch first and show a not-installed message if the
 * launch returns false. Data methods check the manager's validity first, and when it is not
 * Success they show the message instead of comparing.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.Controls.Help;

using ZalriLio.SQLSourceControl.CommonUI.RGEUI;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    internal class SsmsIntegrationProviderLink
    {
        private readonly IDataCompareManager m_DataCompare;
        private readonly IProjectFile m_ProjectFile;
        private readonly HelpSystem m_HelpSystem;

        public SsmsIntegrationProviderLink(IDataCompareManager dataCompareManager, IProjectFile projectFile, HelpSystem helpSystem)
        {
            m_DataCompare = dataCompareManager;
            m_ProjectFile = projectFile;
            m_HelpSystem = helpSystem;
        }

        internal void RevertSchemaToRevision(string serverName, string databaseName, SourceControlRevision version)
        {
            // A false return shows the CompareUpgradeNeeded text in the not-installed box; nothing
            // else is reported.
            if(!m_ProjectFile.LaunchSourceControlToDatabaseProject(serverName, databaseName, version))
                ShowNotInstalledMessageBox(UiStrings.CompareUpgradeNeeded);
        }

        internal void RevertDataToRevision(string serverAndInstanceName, string databaseName, SourceControlRevision revision)
        {
            // Checked before each data comparison, so DoComparison is never called here while
            // validity is anything other than Success.
            if (m_DataCompare.Validity != DataCompareExportValidity.Success)
            {
                ShowNotInstalledMessageBox(UiStrings.UnableToExportWithDataCompare);
                return;
            }

            // Uses the one-revision overload; DataCompareRevisions below uses the two-revision
            // form.
            m_DataCompare.DoComparison(serverAndInstanceName, databaseName, revision);
        }

        internal void CompareRevisions(string serverAndInstanceName, string databaseName, SourceControlRevision sourceRevision, SourceControlRevision targetRevision)
        {
            if (!m_ProjectFile.LaunchSourceControlToSourceControlProject(serverAndInstanceName, databaseName, sourceRevision, targetRevision))
                ShowNotInstalledMessageBox(UiStrings.CompareUpgradeNeeded);
        }

        internal void DataCompareRevisions(string serverAndInstanceName, string databaseName, SourceControlRevision sourceRevision, SourceControlRevision targetRevision)
        {
            if (m_DataCompare.Validity != DataCompareExportValidity.Success)
            {
                ShowNotInstalledMessageBox(UiStrings.UnableToExportWithDataCompare);
                return;
            }

            m_DataCompare.DoComparison(serverAndInstanceName, databaseName, sourceRevision, targetRevision);
        }

        private void ShowNotInstalledMessageBox(string htmlMessage)
        {
            // Shown modally and disposed once closed; the message is passed as HTML together with
            // the help system.
            using(var dialogBox = new RGENotInstalledMessageBox(m_HelpSystem, htmlMessage))
            {
                dialogBox.ShowDialog();
            }
        }
    }
}
