using System;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.Synchronization;

/// <summary>
/// The rest of BackupOptionsPage that is in no file (written from the page): the backup tool
/// choices of its combo box and the end of the controller's slow Init.
/// </summary>
internal partial class BackupOptionsPage
{
	/// <summary>The items of m_comboUseBackup, in their order.</summary>
	private enum BackupUseChoice
	{
		SqlServer = 0,
		SqlBackup = 1
	}

	/// <summary>
	/// Runs on the worker thread once the controller's Init has finished. The controls take the
	/// loaded settings on the page's thread first; only then is EndInvoke called, which lets
	/// control changes through to the controller (control_ValueChanged), and the combo box's
	/// change fills the folder and automatic naming from the controller.
	/// </summary>
	private void EndInvokeCallback(IAsyncResult result)
	{
		BeginInvoke((MethodInvoker)delegate
		{
			m_comboUseBackup.SelectedIndex = (int)(m_Controller.BackupType == BackupType.SqlBackup ? BackupUseChoice.SqlBackup : BackupUseChoice.SqlServer);
			m_chkOverwriteIfPresent.Checked = m_Controller.OverwriteIfExists;
			m_chkCompress.Checked = m_Controller.CompressionLevel > 0;
			m_trackCompressionLevel.Value = Math.Max(m_Controller.CompressionLevel - 1, 0);
			m_chkEncrypt.Checked = m_Controller.EncryptionStrength > 0;
			m_chkMultipleThreads.Checked = m_Controller.ThreadCount > 1;
			m_cmbNumberOfThreads.Value = Math.Max(m_Controller.ThreadCount, m_cmbNumberOfThreads.Minimum);
			m_CallSlowInitMethodInvoker.EndInvoke(result);
			control_ValueChanged(m_comboUseBackup, EventArgs.Empty);
		});
	}
}
