/*
 * Supplies a settings path for a given product name and version string.
 */
namespace ZalriLio.SqlPrompt.Metadata
{
	public interface IPathProvider
	{
		string GetSettingsPath(string productNameAndVersion);
	}
}
