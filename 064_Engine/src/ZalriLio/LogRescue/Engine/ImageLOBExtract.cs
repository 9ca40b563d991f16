using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// An image (binary) large value found in the log, as TextLOBExtract is a text one (in no file:
	/// written from its users, the scripts' LOB readers).
	/// </summary>
	public class ImageLOBExtract : LOBExtract
	{
		private readonly byte[] m_data;

		internal ImageLOBExtract(RowId rowID, LogSequenceNumber lsn, byte[] data, long size, InformationContents informationContent, int version) :
			base(rowID, lsn, size, informationContent, version)
		{
			m_data = data;
			m_Size = size;
		}

		public byte[] Value
		{
			get { return m_data; }
		}
	}
}
