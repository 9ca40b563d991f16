/*
 * Stores the backup-files directory as a string setting under the application's "UI" key. The
 * default is an empty string until a value is set.
 */
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services;

public class SqlSharedSettingsService : ISqlSharedSettingsService
{
	private readonly StringSetting m_BackupFilesDirectory;

	public SqlSharedSettingsService(IApplicationDetailsService applicationDetails)
	{
        string registryKey = applicationDetails.GetRegistryKey("UI");
		m_BackupFilesDirectory = new StringSetting(registryKey, "BackupFilesDirectory", "");
	}

	public string BackupFilesDirectory
	{
		get { return m_BackupFilesDirectory.Value; }
		set { m_BackupFilesDirectory.Value = value; }
	}
}
