/*
 * A disposable modal dialog that callers show and whose DialogResult they read.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization
{
	public interface IDialog : IDisposable
	{
		DialogResult ShowDialog();
	}
}
