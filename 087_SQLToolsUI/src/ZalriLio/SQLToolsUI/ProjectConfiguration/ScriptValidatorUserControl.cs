/*
 * Shows one status line for script validation in two modes: a spinning indicator with text while
 * work runs, or a severity icon with text once a result is known. The spinner and the icon sit in
 * the same spot, so each method hides one before showing the other; all three controls start
 * hidden.
 */
#region
using ZalriLio.Shared.Controls.Spinner;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
#endregion

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public partial class ScriptValidatorUserControl : System.Windows.Forms.UserControl
    {
        // The spinner drawer itself.
        private readonly Spinner m_Spinner;

        // public constructor.
        public ScriptValidatorUserControl()
        {
            // Created before InitializeComponent but attached afterwards, since m_Spinny exists
            // only once InitializeComponent has run.
            m_Spinner = new Spinner();

            InitializeComponent();

            m_Spinny.SpinnerDrawer = m_Spinner;
            m_Spinny.Visible = m_CheckImage.Visible = m_SchemaProgress.Visible = false;
        }

        public void DisplayMessage(WarningSeverity ws, string text)
        {
            m_Spinny.Visible = false;

            m_SchemaProgress.Text = text;
            // Critical gets the error image, Error and Warning share the warning image,
            // Information gets the OK image; any other value keeps the previous image.
            switch (ws)
            {
                case WarningSeverity.Critical:
                    m_CheckImage.Image = CommonImages.ScriptsError;
                    break;
                case WarningSeverity.Error:
                case WarningSeverity.Warning:
                    m_CheckImage.Image = CommonImages.ScriptsWarning;
                    break;
                case WarningSeverity.Information:
                    m_CheckImage.Image = CommonImages.ScriptsOK;
                    break;
            }
            m_SchemaProgress.Visible = m_CheckImage.Visible = true;
        }

        public void StartSpinny(string text)
        {
            m_CheckImage.Visible = false;
            m_SchemaProgress.Text = text;
            m_SchemaProgress.Visible = m_Spinny.Visible = true;
            m_Spinny.Spin = true;
        }

        /// <summary>
        /// Also hides the text, so nothing shows until DisplayMessage or StartSpinny is called
        /// again.
        /// </summary>
        public void StopSpinny()
        {
            m_Spinny.Spin = false;
            m_SchemaProgress.Visible = m_Spinny.Visible = false;
        }
    }
}
