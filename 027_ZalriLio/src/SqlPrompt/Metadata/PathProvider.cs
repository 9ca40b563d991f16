/*
 * Returns the settings folder path by passing the product name and version to StorageFolders with
 * a null first argument.
 */
namespace ZalriLio.SqlPrompt.Metadata
{
	public class PathProvider : IPathProvider
	{
		public string GetSettingsPath(string productNameAndVersion)
		{
			return StorageFolders.GetDefaultSettingsFolderPath(null, productNameAndVersion);
		}
	}

}
