using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// One sequence point of an instrumented method: which of the method's files it is in and
	/// the span of source it covers. Columns are -1 where the data holds only lines.
	/// </summary>
	public sealed class LineInfo
	{
		private readonly int fileIndex;
		private readonly int sequencePoint;
		private readonly int startCodeLine;
		private readonly int startCodeColumn;
		private readonly int endCodeLine;
		private readonly int endCodeColumn;

		private LineInfo(int fileIndex, int sequencePoint, int startCodeLine, int startCodeColumn, int endCodeLine, int endCodeColumn)
		{
			this.fileIndex = fileIndex;
			this.sequencePoint = sequencePoint;
			this.startCodeLine = startCodeLine;
			this.startCodeColumn = startCodeColumn;
			this.endCodeLine = endCodeLine;
			this.endCodeColumn = endCodeColumn;
		}

		public static LineInfo Create(int fileIndex, int sequencePoint, int startCodeLine, int startCodeColumn, int endCodeLine, int endCodeColumn)
		{
			return new LineInfo(fileIndex, sequencePoint, startCodeLine, startCodeColumn, endCodeLine, endCodeColumn);
		}

		public int FileIndex
		{
			get { return fileIndex; }
		}

		public int SequencePoint
		{
			get { return sequencePoint; }
		}

		public int StartCodeLine
		{
			get { return startCodeLine; }
		}

		public int StartCodeColumn
		{
			get { return startCodeColumn; }
		}

		public int EndCodeLine
		{
			get { return endCodeLine; }
		}

		public int EndCodeColumn
		{
			get { return endCodeColumn; }
		}
	}

	public sealed class LineInfos : List<LineInfo>
	{
	}
}
