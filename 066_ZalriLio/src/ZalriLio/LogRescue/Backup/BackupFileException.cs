using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
    /// <summary>
    /// Base of the exceptions raised about one backup file; carries that file's name.
    /// </summary>
    [System.Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BackupFileException : System.Exception
    {
        private readonly string m_Filename;

        internal BackupFileException(string filename)
            : this(filename, filename)
        {
        }

        internal BackupFileException(string filename, string message)
            : base(message)
        {
            m_Filename = filename;
        }

        internal BackupFileException(string filename, string message, System.Exception innerException)
            : base(message, innerException)
        {
            m_Filename = filename;
        }

        internal BackupFileException(System.Runtime.Serialization.SerializationInfo info,
                                     System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            m_Filename = info.GetString("Filename");
        }

        public string Filename
        {
            get { return m_Filename; }
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                           System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Filename", m_Filename);
        }
    }
}
