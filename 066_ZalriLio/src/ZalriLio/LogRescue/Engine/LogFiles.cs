using System.Xml;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Represents a collection of matching log files
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LogFiles : InternalCollectionBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public LogFiles()
		{
        }

    /// <summary>
		/// Returns the LogFile at a given index in the collection.
		/// </summary>
		public LogFile this[int index] 
		{
			get 
			{
				return (LogFile)InnerList[index];
			}
		}

    /// <summary>
    /// Adds a LogFile to the collection.
    /// </summary>
    public int Add(LogFile value)
    {
      return InnerList.Add(value);
    }

    internal static LogFiles FromXml(XmlReader input)
    {
      LogFiles deserialisedObject = new LogFiles();
      bool isEmptyElement = input.IsEmptyElement;
      input.ReadStartElement("logfiles");
      if (!isEmptyElement)
      {
        while (input.NodeType != XmlNodeType.EndElement)
        {
          if (input.NodeType == XmlNodeType.Element)
          {
            switch (input.Name)
            {
              case "logfile":
                LogFile logFile = LogFile.FromXml(input);
                deserialisedObject.Add(logFile);
                break;
              default:
                input.Skip();
                break;
            }
          }
          else
          {
            input.Read();
          }
        }
        input.ReadEndElement();
      }
      return deserialisedObject;
    }

    internal void WriteXml(XmlWriter output)
    {
      output.WriteStartElement("logfiles");
      foreach (LogFile logFile in this)
      {
        logFile.WriteXml(output);
      }
      output.WriteEndElement();
    }
	}
}
