/*
 * Holds one immutable index entry: a logical row number, a byte offset, and a file number that is
 * stored as a byte and so ranges from 0 to 255.
 */
using System;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
	internal class ScriptFileEntry
	{
		private readonly Int32 m_LogicalRowNo;
		private readonly UInt32 m_FileOffset;
		private readonly Byte m_FileNumber;
		internal ScriptFileEntry(Int32 logicalRowNo, UInt32 fileOffset, Byte fileNumber)
		{
			m_LogicalRowNo = logicalRowNo;
			m_FileOffset = fileOffset;
			m_FileNumber = fileNumber;
		}
		
		internal Int32 LogicalRowNo
		{
			get { return m_LogicalRowNo; }
		}
		
		/// <summary>
		/// Counted from after the encoding preamble, which the reader adds back before seeking.
		/// </summary>
		internal UInt32 FOffset
		{
			get { return m_FileOffset; }
		}

		internal Byte FNumber
		{
			get { return m_FileNumber; }
		}
	}
}
