using System;
using System.IO;

namespace ZalriLio.Oracle.Common.DataSources
{
	/// <summary>
	/// Represents a Snapshot (compressed) - held in memory.
	/// </summary>
	public interface ISnapshotStreamDataSource : IDataSource, IDisposable
    {
		/// <summary>
		/// Compressed snapshot data; the source is disposable, so it is released with its disposal.
		/// </summary>
		Stream CompressedStream { get; }
	}
}
