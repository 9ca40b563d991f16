/*
 * Plain description of one database file. FileGroup never holds null, because assigning null
 * stores an empty string instead.
 */
namespace ZalriLio.DalbeBex.Engine
{
	public class DatabaseFile
	{
		private string m_FileGroup = string.Empty;
		public string LogicalName { get; set; }
		public FileTypeOption FileType { get; set; }

		public string FileGroup
		{
			get => m_FileGroup;
			set => m_FileGroup = value ?? string.Empty;
		}

		public string Path { get; set; }
		public string FileName { get; set; }

		public enum FileTypeOption
		{
			Rows,
			Log,
			Filestream
		}
	}
}
