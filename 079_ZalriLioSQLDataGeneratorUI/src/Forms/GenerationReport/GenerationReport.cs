using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Project;
using Report = ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports.GenerationReport;

namespace ZalriLio.SQLDataGenerator.UI.Forms.GenerationReport
{
    /// <summary>
    /// Shows what a data generation run did: its database, start and end times, then each result
    /// (error, warning or information) with its title and description lines.
    /// </summary>
    public class GenerationReport : Form
    {
        private readonly TextBox m_Text;

        public GenerationReport()
        {
            Text = "Generation Report";
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            m_Text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };
            Controls.Add(m_Text);
        }

        public void Initialize(SDGProject project, Report report)
        {
            m_Text.Text = string.Format("{0}.{1}\r\n{2}", project.DataSource.ServerName, project.DataSource.DatabaseName,
                                        report.ToString().Replace("\r\n", "\n").Replace("\n", "\r\n"));
        }
    }
}

namespace ZalriLio.SQLDataGenerator.UI
{
    internal static class GenerationReportExtensions
    {
        /// <summary>Whether a run's report holds an error; no report (no run) holds none.</summary>
        internal static bool HasAnyErrors(this Report report)
        {
            return report != null && report.Any(result => result.GenerationResultLevel == GenerationResultLevel.Error);
        }
    }
}
