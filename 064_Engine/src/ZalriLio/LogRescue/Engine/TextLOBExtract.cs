/*
 * Wraps a text large-object value with its kind. ToString returns null when the text is null.
 * Otherwise it returns a line marked Full for COMPLETE_INFORMATION and Partial for anything else,
 * followed by the size and the quoted text.
 */
namespace ZalriLio.LogRescue.Engine
{
	public class TextLOBExtract : ZalriLio.LogRescue.Engine.LOBExtract
	{
		private LobTypes.LobKind m_LOBType;
		private string m_text;

		internal TextLOBExtract(RowId rowID, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn, LobTypes.LobKind blobtype, string text, long size, InformationContents informationContent, int version):
			base(rowID, lsn, size, informationContent, version)
		{
			m_LOBType = blobtype;
			m_text = text;
			m_Size = size;
		}

		public string Value 
		{
			get {return m_text;}
		}

		internal LobTypes.LobKind BlobType
		{
			get {return m_LOBType;}
		}

		override public string ToString()
		{
			if(Value == null)
			{
				return null;
			}
			else
			{
				return string.Format("{0} LOB of size {1} ({3}): \"{2}\"", m_InformationContent==LOBExtract.InformationContents.COMPLETE_INFORMATION?"Full":"Partial", m_Size, Value, m_Size);
			}
		}
	}
}
