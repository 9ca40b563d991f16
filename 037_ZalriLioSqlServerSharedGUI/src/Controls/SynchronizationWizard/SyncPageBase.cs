using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    /// <summary>
    /// Base of the synchronization wizard's own pages: the page is the control itself, its help is
    /// its HelpContextId, and setting IsValid tells the wizard. A page is valid until it says
    /// otherwise; the actions before and after it do nothing unless a page overrides them.
    /// </summary>
    public abstract class SyncPageBase : UserControl, ISynchronizationWizardPage
    {
        private bool m_IsValid = true;

        public event EventHandler<ValidEventArgs> IsValidChanged;

        public abstract HelpContextId HelpContextId { get; }

        public HelpPageContext HelpPageContext => new HelpPageContext(HelpContextId);

        public string SyncStepName { get; set; }

        public Control Page => this;

        public bool SkipPage { get; set; }

        public bool IsValid
        {
            get { return m_IsValid; }
            protected set
            {
                m_IsValid = value;
                IsValidChanged?.Invoke(this, new ValidEventArgs(value));
            }
        }

        public virtual void OnShowPage()
        {
        }

        public virtual Task<bool> RunBeforeAction(IProgress<string> message, CancellationToken token)
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> RunAfterAction(IProgress<string> message, CancellationToken token)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Shows the number and moves the text after it by as much as the number's width changed,
        /// so the text stays next to it (from 9 to 10 it moves right by one digit).
        /// </summary>
        protected static void SetObjectCount(Label numberLabel, Label textLabel, int number)
        {
            int currentWidth = numberLabel.Width;
            numberLabel.Text = number.ToString();
            textLabel.Left += numberLabel.Width - currentWidth;
        }
    }
}
