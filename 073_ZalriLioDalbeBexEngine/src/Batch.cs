/*
 * Holds one piece of script text plus the flags BlockExecutor reads to decide when to send its
 * buffer, what to re-append after each send and when to trim a trailing line break.
 */
namespace ZalriLio.DalbeBex.Engine
{
	public class Batch
	{
		internal Batch(string contents, bool repeating, bool marker, bool extraCRLF, bool cancelAllRepeating)
		{
			Contents = contents;
			Repeating = repeating;
			Marker = marker;
			ExtraCRLF = extraCRLF;
			CancelAllRepeating = cancelAllRepeating;
		}
		public bool ExtraCRLF { get; }
		public bool Marker { get; internal set; }
		public bool Repeating { get; internal set; }
		public bool CancelAllRepeating { get; internal set; }
		public string Contents { get; internal set; }
	}
}
