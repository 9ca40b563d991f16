using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// The time spent on one line of a source file, and the key of the method the line belongs to.
	/// </summary>
	public sealed class LineProfile
	{
		private int lineNumber;
		private readonly string uniqueKey;
		private readonly ulong totalTicks;
		private readonly float totalTimeInSeconds;

		public LineProfile(int lineNumber, string uniqueKey, ulong totalTicks, float totalTimeInSeconds)
		{
			this.lineNumber = lineNumber;
			this.uniqueKey = uniqueKey;
			this.totalTicks = totalTicks;
			this.totalTimeInSeconds = totalTimeInSeconds;
		}

		public int LineNumber
		{
			get { return lineNumber; }
			internal set { lineNumber = value; }
		}

		/// <summary>The UniqueKey of the profiled method the line is in.</summary>
		public string UniqueKey
		{
			get { return uniqueKey; }
		}

		public ulong TotalTicks
		{
			get { return totalTicks; }
		}

		public float TotalTimeInSeconds
		{
			get { return totalTimeInSeconds; }
		}
	}

	/// <summary>
	/// The line profiles of a source file by line number, enumerated in line order.
	/// </summary>
	public sealed class LineProfiles : IEnumerable
	{
		private readonly SortedDictionary<int, LineProfile> lines = new SortedDictionary<int, LineProfile>();

		/// <summary>The profile of a line; null when the line has none.</summary>
		public LineProfile this[int lineNumber]
		{
			get
			{
				LineProfile profile;
				lines.TryGetValue(lineNumber, out profile);
				return profile;
			}
		}

		public int Count
		{
			get { return lines.Count; }
		}

		public void Add(LineProfile profile)
		{
			lines[profile.LineNumber] = profile;
		}

		/// <summary>Moves the profile of one line to another line; nothing happens when the first has none.</summary>
		public void MoveLine(int fromLine, int toLine)
		{
			LineProfile profile = this[fromLine];
			if (profile == null)
				return;
			lines.Remove(fromLine);
			profile.LineNumber = toLine;
			lines[toLine] = profile;
		}

		public IEnumerator GetEnumerator()
		{
			return lines.Values.GetEnumerator();
		}
	}
}
