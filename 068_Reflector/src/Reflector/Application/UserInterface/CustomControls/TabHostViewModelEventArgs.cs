/*
 * Carries a snapshot of a tab event: the tab model, its button, the history flags describing why
 * the event happened, and whether the user caused it directly. The four values are set once by the
 * constructor and exposed read-only, and the Is* properties pass the stored flags to
 * HistoryEventFlagsHelper for each test.
 */
using System;
using Reflector.Application.UserInterface.History;

namespace Reflector.Application.UserInterface.CustomControls
{
    internal class TabHostViewModelEventArgs : EventArgs
    {
        protected internal TabHostViewModelEventArgs(ITabModel tabModel, TabButton tabButton, HistoryEventFlags flags, bool directUserAction)
        {
            m_TabModel = tabModel;
            m_TabButton = tabButton;
            m_Flags = flags;
            m_DirectUserAction = directUserAction;
        }
        private readonly ITabModel m_TabModel;
        private readonly TabButton m_TabButton;
        private readonly HistoryEventFlags m_Flags;
        private readonly bool m_DirectUserAction;

        public ITabModel TabModel
        {
            get { return m_TabModel; }
        }

        public TabButton TabButton
        {
            get { return m_TabButton; }
        }

        public HistoryEventFlags Flags
        {
            get { return m_Flags; }
        }

        /// <summary>
        /// These four tests read the same stored flags, so more than one can be true only if the
        /// flags combine several values.
        /// </summary>
        public bool IsNewDocument
        {
            get { return HistoryEventFlagsHelper.IsNewDocument(m_Flags); }
        }

        public bool IsBack
        {
            get { return HistoryEventFlagsHelper.IsBack(m_Flags); }
        }

        public bool IsForward
        {
            get { return HistoryEventFlagsHelper.IsForward(m_Flags); }
        }

        public bool IsReturnToExistingTab
        {
            get { return HistoryEventFlagsHelper.IsReturnToExistingTab(m_Flags); }
        }

        public bool DirectUserAction
        {
            get { return m_DirectUserAction; }
        }
    }
}
