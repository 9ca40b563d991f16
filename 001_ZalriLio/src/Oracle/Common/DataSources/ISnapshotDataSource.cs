namespace ZalriLio.Oracle.Common.DataSources
{
	/// <summary>
	/// Represents a Snapshot (compressed) - held on disk.
	/// </summary>
	public interface ISnapshotDataSource : IDataSource
	{
		/// <summary>
		/// Path of the compressed snapshot file.
		/// </summary>
		string Filename { get; }
	}
}
