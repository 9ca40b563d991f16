/*
 * Immutable data for a synchronization wizard: a wrapper marking whether a page is first or last,
 * and event arguments that carry a validity flag.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard {
    public class SyncWizardPage {
        public SyncWizardPage(bool firstPage, bool lastPage, ISynchronizationWizardPage page) {
            FirstPage = firstPage;
            LastPage = lastPage;
            Page = page;
        }

        public bool FirstPage { get;  }
        public bool LastPage { get; }
        public ISynchronizationWizardPage Page { get; }
    }

    /// <summary>
    /// Carries one fixed true or false result, set only in the constructor.
    /// </summary>
    public class ValidEventArgs : EventArgs {
        public ValidEventArgs(bool isValid) {
            IsValid = isValid;
        }

        public bool IsValid { get; }
    }
}
