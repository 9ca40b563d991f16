using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// A toast about how the commit of one database ended, shown when the user is not looking at
    /// it; a click opens that database's Commit tab (written from the callers: the toast factory).
    /// </summary>
    internal abstract class CommitToast : ToastNotification
    {
        readonly IDatabaseConnection m_Connection;
        readonly IViewController m_ViewController;
        readonly string m_TextFormat;

        protected CommitToast(IDatabaseConnection connection, IViewController viewController, string textFormat)
        {
            m_Connection = connection;
            m_ViewController = viewController;
            m_TextFormat = textFormat;
        }

        protected override Tab? AboutTab => Tab.Commit;

        protected override string GetLabelText() => string.Format(m_TextFormat, m_Connection.DatabaseName);

        protected override void ControlClicked() => m_ViewController.ShowCommitChanges(m_Connection);
    }

    internal class CommitSuccessfullyCompleteToast : CommitToast
    {
        public CommitSuccessfullyCompleteToast(IDatabaseConnection connection, IViewController viewController)
            : base(connection, viewController, UiStrings.CommitSuccessfullyCompleteToastText)
        {
        }
    }

    internal class CommitFailedToast : CommitToast
    {
        public CommitFailedToast(IDatabaseConnection connection, IViewController viewController)
            : base(connection, viewController, UiStrings.CommitFailedToastText)
        {
        }
    }
}
