/*
 * Builds the commit-success and commit-failure toast notifications for a given database
 * connection. Each toast gets the single view controller supplied at construction, which must not
 * be null.
 */
namespace ZalriLio.SQLSourceControl.CommonUI
{
	using System;
	using ZalriLio.SQLSourceControl.CommonUI.Forms;
	using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

	class ToastControlFactory : IToastControlFactory
	{
		private readonly IViewController m_ViewController;

		public ToastControlFactory(IViewController viewController)
		{
			if (viewController == null) throw new ArgumentNullException("viewController");

			m_ViewController = viewController;
		}

		public IToastNotification CreateCommitCompleteControl(IDatabaseConnection connection)
		{
			return new CommitSuccessfullyCompleteToast(connection, m_ViewController);
		}

		public IToastNotification CreateCommitFailedControl(IDatabaseConnection connection)
		{
			return new CommitFailedToast(connection, m_ViewController);
		}
	}
}
