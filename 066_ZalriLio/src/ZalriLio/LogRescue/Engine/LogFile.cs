using System.ComponentModel;
using System.Data.SqlClient;
using System.Xml;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Represents a log file (using its file name).
	/// </summary> 
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogFile
	{
		string m_FileName;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public LogFile() { }

		/// <summary>
		/// Another constructor, which takes a filename.
		/// </summary>
		/// <param name="fileName">The filename for the log file.</param>
		public LogFile(string fileName) 
		{
			m_FileName = fileName;
		}

		/// <summary>
		/// Gets and sets the filename property.
		/// </summary>
		public string FileName 	
		{
			get
			{
				return m_FileName;
			}
			set
			{
				m_FileName = value;
			}
		}

    internal static LogFile FromXml(XmlReader input)
    {
      LogFile deserialisedObject = new LogFile();
      input.ReadStartElement("logfile");
      deserialisedObject.FileName = input.ReadElementString("filename");
      input.ReadEndElement();
      return deserialisedObject;
    }

    internal void WriteXml(XmlWriter output)
    {
      output.WriteStartElement("logfile");
      output.WriteElementString("filename", m_FileName);
      output.WriteEndElement();
    }
	}
}
