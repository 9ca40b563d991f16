/*
 * Holds one piece of script text and the flags BlockExecutor reads from it: non-marker text is
 * buffered, a marker sends the buffer to the server, Repeating text is re-added after each send,
 * and CancelAllRepeating empties that list.
 */
namespace ZalriLio.SQL.Shared
{
	public class Batch
	{
		private string contents;
		private bool repeating;
		private bool marker;
		private bool extraCRLF;
		private bool cancelAllRepeating;

		/// <summary>
		/// When the last buffered batch has ExtraCRLF, BlockExecutor drops two trailing characters
		/// from its buffer at the next marker.
		/// </summary>
		internal Batch(string contents, bool repeating, bool marker, bool extraCRLF, bool cancelAllRepeating)
		{
			this.contents = contents;
			this.repeating = repeating;
			this.marker = marker;
			this.extraCRLF = extraCRLF;
			this.cancelAllRepeating = cancelAllRepeating;
		}

		public bool ExtraCRLF
		{
			get { return extraCRLF; }
		}

		public bool Marker
		{
			get { return marker; }
		}

		internal void SetMarker(bool value)
		{
			marker = value;
		}

		public bool Repeating
		{
			get { return repeating; }
		}

		internal void SetRepeating(bool value)
		{
			repeating = value;
		}

		public bool CancelAllRepeating
		{
			get { return cancelAllRepeating; }
		}

		internal void SetCancelAllRepeating(bool value)
		{
			this.cancelAllRepeating = value;
		}

		public string Contents
		{
			get { return contents; }
		}

		internal void SetContents(string value)
		{
			contents = value;
		}
	}
}
