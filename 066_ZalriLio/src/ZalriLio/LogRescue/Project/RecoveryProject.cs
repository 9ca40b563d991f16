using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.Engine;

namespace ZalriLio.LogRescue.Project
{
	/// <summary>
	/// This class stores the configuration information for a LogRescue recovery project.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RecoveryProject : ICloneable
	{
		private string _filename;
		private ConnectionProperties _cnnProps = new ConnectionProperties("(local)", "");
		private bool _saveDatabasePassword = false;
		private bool _includeBackups = true;
		private bool _saveBackupPasswords = false;
		
		private BackupFiles _backupFiles = new BackupFiles();

		/// <summary>
		/// Create a basic recovery project
		/// </summary>
		public RecoveryProject()
		{
		}

		/// <summary>
		/// Create a new recovery project from an existing one.
		/// </summary>
		/// <param name="source">The project to copy</param>
		public RecoveryProject(RecoveryProject source)
		{
			this._filename = source._filename;
			_cnnProps = new ConnectionProperties();
            _cnnProps.ServerName = source._cnnProps.ServerName;
            _cnnProps.DatabaseName = source._cnnProps.DatabaseName;
            _cnnProps.IntegratedSecurity = source._cnnProps.IntegratedSecurity;
            _cnnProps.UserName = source._cnnProps.UserName;
		    _cnnProps.Password = source._cnnProps.Password;
		    _saveDatabasePassword = source._saveDatabasePassword;
			_includeBackups = source._includeBackups;
			_saveBackupPasswords = source._saveBackupPasswords;
			_backupFiles = new BackupFiles(source._backupFiles);
		}

		/// <summary>
		/// Returns or sets the filename for the project file.
		/// </summary>
		public string Filename
		{
			get { return _filename; }

			set { _filename = value; }
		}

		/// <summary>
		/// Specifies whether backup files should be included in the recovery project or not.
		/// </summary>
		public bool IncludeBackups
		{
			get { return _includeBackups; }

			set { _includeBackups = value; }
		}

		/// <summary>
		/// The BackupFiles object that lists all the backup files associated with this project.
		/// </summary>
		public BackupFiles BackupFiles
		{
			get { return _backupFiles; }

			set { _backupFiles = value; }
		}
		
		/// <summary>
		/// The connection properties of the database to analyze.
		/// </summary>
		public ConnectionProperties ConnectionProperties
		{
			get { return _cnnProps; }

			set { _cnnProps = value; }
		}
		
		/// <summary>
		/// Whether to save passwords.
		/// </summary>
		public bool SaveDatabasePassword
		{
			get { return _saveDatabasePassword; }

			set { _saveDatabasePassword = value; }
		}
		
		/// <summary>
		/// Whether to save passwords.
		/// </summary>
		public bool SaveBackupPasswords
		{
			get { return _saveBackupPasswords; }

			set { _saveBackupPasswords = value; }
		}

		private void WriteConnectionField(XmlWriter writer) 
		{
			writer.WriteStartElement("Connection");
			writer.WriteElementString("Server", _cnnProps.ServerName);
			writer.WriteElementString("Database", _cnnProps.DatabaseName);
			if (_cnnProps.IntegratedSecurity)
			{
				writer.WriteElementString("IntegratedSecurity", "yes");
			}
			else
			{
				writer.WriteElementString("IntegratedSecurity", "no");
				writer.WriteElementString("Username", _cnnProps.UserName);
				if (SaveDatabasePassword)
				{
					writer.WriteElementString("Password", Scripting.SqlValueHelper.ToSQLBinary(DesStringCipher.Encrypt(_cnnProps.Password, Encoding.Unicode)));
				}
			}
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes project data to an XmlTextWriter.
		/// </summary>
		/// <param name="writer">The XmlTextWriter to write the project to</param>
		public void SaveToXML(XmlWriter writer) 
		{
			writer.WriteStartElement("SqlLogRescueProject");
			writer.WriteElementString("IncludeBackups", (_includeBackups) ? "yes" : "no");
			writer.WriteElementString("SaveDatabasePassword", (_saveDatabasePassword) ? "yes" : "no");
			writer.WriteElementString("SaveBackupPasswords", (_saveBackupPasswords) ? "yes" : "no");
			WriteConnectionField(writer);
			_backupFiles.WriteXml(this, writer);
			writer.WriteEndElement();
		}
	
        private static ConnectionProperties ReadConnectionField(XmlReader reader)
		{
			ConnectionProperties cnnProps = new ConnectionProperties();
			reader.ReadStartElement("Connection");
			while (true)
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				switch (reader.Name)
				{
					case "IntegratedSecurity":
						cnnProps.IntegratedSecurity = (reader.ReadElementString()=="yes");
						break;
					case "Username":
						cnnProps.UserName = reader.ReadElementString();
						break;
					case "Password":
						cnnProps.Password = DesStringCipher.Decrypt(Scripting.SqlValueHelper.FromSQLBinary(reader.ReadElementString()), Encoding.Unicode);
						break;
					case "Server":
						cnnProps.ServerName = reader.ReadElementString();
						break;
					case "Database":
						cnnProps.DatabaseName = reader.ReadElementString();
						break;
					default:
						reader.ReadElementString();
			            break;
				}
			}
			reader.ReadEndElement();
			return cnnProps;
		}
		
		/// <summary>
		/// Creates a RecoveryProject instance from an XmlReader.
		/// </summary>
		/// <param name="reader">The XML reader to load from</param>
		public static RecoveryProject LoadFromXML(XmlReader reader) 
		{
			RecoveryProject project = new RecoveryProject();
			reader.ReadStartElement("SqlLogRescueProject");
			while (!reader.EOF) 
			{
				if (reader.NodeType == XmlNodeType.EndElement) 
				{
					break;
				}
				if (reader.NodeType != XmlNodeType.Element) 
				{
					reader.Read();
					continue;
				}
				switch (reader.Name) 
				{
					case "IncludeBackups":
						project.IncludeBackups = (reader.ReadElementString()=="yes");
						break;
					case "SaveDatabasePassword":
						project.SaveDatabasePassword = (reader.ReadElementString()=="yes");
						break;
					case "SaveBackupPasswords":
						project.SaveBackupPasswords = (reader.ReadElementString() == "yes");
						break;
					case "Connection":
						project.ConnectionProperties = ReadConnectionField(reader);
						break;
					case "BackupFiles":
                        project.BackupFiles = Backup.BackupFiles.FromXml(reader);
						break;
					default:
						reader.ReadElementString();
			            break;
				}
			}
			reader.ReadEndElement();
			return project;
		}
		
		/// <summary>
		/// Writes the project to the specified path.
		/// </summary>
		/// <param name="fileName">Path of the file to write</param>
		public void SaveToDisk(string fileName) 
		{
			XmlTextWriter writer = null;
			try 
			{
				writer = new XmlTextWriter(fileName, UTF8Encoding.UTF8);
				SaveToXML(writer);
				_filename = fileName;
			} 
			finally 
			{
				writer?.Close();
			}
		}
		
		/// <summary>
		/// Creates a RecoveryProject instance from a given disk file
		/// </summary>
		/// <param name="fileName">Path to the file to be loaded</param>
		public static RecoveryProject LoadFromDisk(string fileName) 
		{
			StreamReader streamReader = null;
            XmlTextReader xmlTextReader = null;
			
			try 
			{
				streamReader = new StreamReader(fileName);
                xmlTextReader = new XmlTextReader(streamReader);
                xmlTextReader.XmlResolver = null;
				RecoveryProject project = LoadFromXML(xmlTextReader);
				project.Filename = fileName;
				return project;
			} 
			finally 
			{
				xmlTextReader?.Close();
				streamReader?.Close();
			}
		}
		
		/// <summary>
		/// Returns document as a string.
		/// </summary>
		public string SaveToString() {
			XmlTextWriter writer = null;
			MemoryStream stream = null;
			try {
				stream = new MemoryStream();
				writer = new XmlTextWriter(stream, null);
				SaveToXML(writer);
				writer.Flush();
				return UTF8Encoding.UTF8.GetString(stream.ToArray());
			} finally {
				writer?.Close();
				stream?.Close();
			}
		}
		
		/// <summary>
		/// Creates a new RecoveryProject object from the given XML text
		/// </summary>
		/// <param name="xmlString">The text to load the project from</param>
		public static RecoveryProject LoadFromString(string xmlString) {
			MemoryStream stream = null;
			XmlTextReader xmlTextReader = null;
			try {
				stream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(xmlString));
                xmlTextReader = new XmlTextReader(stream);
                xmlTextReader.XmlResolver = null;
                RecoveryProject project = LoadFromXML(xmlTextReader);
				return project;
			} finally {
				xmlTextReader?.Close();
				stream?.Close();
			}
		}

		/// <summary>
		/// Return a deep copy of this project
		/// </summary>
		public object Clone() 
		{
			return new RecoveryProject(this);
		}
	}// of RecoveryProject
}
