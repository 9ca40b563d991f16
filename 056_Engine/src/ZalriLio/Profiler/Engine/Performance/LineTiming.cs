using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// Hits and CPU cycles spent on one source line of a method.
	/// </summary>
	public sealed class LineTiming
	{
		private readonly int line;
		private readonly uint hits;
		private readonly ulong totalCycles;
		private int byteOffset = -1;

		private LineTiming(int line, uint hits, ulong totalCycles)
		{
			this.line = line;
			this.hits = hits;
			this.totalCycles = totalCycles;
		}

		public static LineTiming Create(int line, uint hits, ulong totalCycles)
		{
			return new LineTiming(line, hits, totalCycles);
		}

		public int Line
		{
			get { return line; }
		}

		public uint Hits
		{
			get { return hits; }
		}

		public ulong TotalCycles
		{
			get { return totalCycles; }
		}

		/// <summary>The IL offset of the line in data older than 2.1; -1 otherwise.</summary>
		public int ByteOffset
		{
			get { return byteOffset; }
			set { byteOffset = value; }
		}
	}

	public sealed class LineTimings : List<LineTiming>
	{
	}
}
