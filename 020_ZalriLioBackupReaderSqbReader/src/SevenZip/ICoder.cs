using System.IO;

namespace SevenZip {
	/// <summary>
	/// Receives progress reports from a coder.
	/// </summary>
	public interface ICodeProgress {
		/// <summary>
		/// Reports byte counts processed so far, input and output.
		/// </summary>
		void SetProgress(long inSize, long outSize);
	}

	/// <summary>
	/// Encodes or decodes data from one stream into another.
	/// </summary>
	public interface ICoder {
		/// <summary>
		/// A size of -1 is commonly passed when the size is unknown.
		/// </summary>
		void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress);
	}
}
