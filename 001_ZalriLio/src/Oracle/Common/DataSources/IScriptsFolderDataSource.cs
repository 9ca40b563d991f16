namespace ZalriLio.Oracle.Common.DataSources
{
	/// <summary>
	/// Represents a datasource which has already been scripted into a folder.
	/// </summary>
	public interface IScriptsFolderDataSource : IDataSource
	{
		/// <summary>
		/// Folder holding the scripted objects.
		/// </summary>
		string Folder { get; }
	}
}
