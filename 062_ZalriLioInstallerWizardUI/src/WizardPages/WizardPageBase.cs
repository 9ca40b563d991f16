/*
 * Default wizard page in which the control itself acts as page, control and sequence. By default
 * it allows moving on and cancelling, uses default navigation, and lets subclasses override title,
 * actions and validation and raise StateChange or ForceContinue.
 */
using System;
using ZalriLio.InstallerWizard.Engine;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI.WizardPages
{
    class WizardPageBase : UserControlEx, IWizardPage, IWizardSequence
    {
        public virtual String Title
        {
            get { return ""; }
        }

        public virtual Control Control
        {
            get { return this; }
        }

        public virtual bool CanMoveNext
        {
            get { return true; }
        }

        public virtual void Activated()
        {

        }

        /// <summary>
        /// Derived from CanMoveNext, so a subclass overriding only CanMoveNext also changes its
        /// actions and what ValidateBeforeContinuing returns.
        /// </summary>
        public virtual PageActionOptions Actions
        {
            get
            {
                if (CanMoveNext == false)
                    return PageActionOptions.None;  // no moving on!
                return PageActionOptions.CanMoveNext;  // pretty much default
            }
        }

        public virtual void RestoreDefaults()
        {

        }

        public event EventHandler StateChange;

        protected virtual void OnStateChanged()
        {
            if (StateChange != null)
                StateChange(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subclasses raise this through OnForceContinue; with no handler attached nothing happens.
        /// </summary>
        public event EventHandler ForceContinue;
        
        protected void OnForceContinue()
        {
            if (ForceContinue != null)
                ForceContinue(this, EventArgs.Empty);
        }

        public virtual bool ValidateBeforeContinuing()
        {
            if (!CanMoveNext)
                return false;       // this is a bit brute-force.
            return true;
        }

        /// <summary>
        /// Cancelling is accepted unconditionally unless a subclass overrides this.
        /// </summary>
        public virtual CancelResult TryCancel()
        {
            return CancelResult.DoCancel;
        }

        public virtual NavigationOptions Navigation
        {
            get
            {
                return NavigationOptions.Default;
            }
        }

        public virtual IWizardPage Page
        {
            get { return this; }
        }
    }
}
