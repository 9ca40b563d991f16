/*
 * A pre- or post-script that is either held inline or referenced as an external SQL file. Setting
 * Script or FileName also switches SQLScriptType, and reading the property for the other kind
 * throws ArgumentException. Serialize writes only the entry for the current kind, and Deserialize
 * reads it back by the stored kind.
 */
using System;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    public class SQLScript : IZalriLioSerializable
    {
        private string m_FileName;
        private string m_Script;

        /// <summary>
        /// SQLScriptType starts at the enum's default value until Script or FileName is set.
        /// </summary>
        public SQLScript()
        {
            Name = "Script";
        }

        public SQLScriptType SQLScriptType { get; private set; }

        public string Name
        {
            get; set;
        }

        /// <summary>
        /// The getter throws unless the type is ExternalSQLFile. The setter also renames the script
        /// to the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                if(SQLScriptType != SQLScriptType.ExternalSQLFile)
                {
                    throw new ArgumentException("Not valid m_SQLScriptType");
                }
                return m_FileName;
            }
            set
            {
                SQLScriptType = SQLScriptType.ExternalSQLFile;
                m_FileName = value;
                Name = value;
            }
        }

        public string Script
        {
            get
            {
                if(SQLScriptType != SQLScriptType.InternalSQLScript)
                {
                    throw new ArgumentException("Not valid m_SQLScriptType");
                }
                return m_Script;
            }
            // Unlike FileName, this leaves Name unchanged. The earlier file name stays in
            // m_FileName, but its getter now throws.
            set
            {
                SQLScriptType = SQLScriptType.InternalSQLScript;
                m_Script = value;
            }
        }

        public int Version
        {
            get { return 1; }
        }

        private static void AddTypes(ISerializeFormatter formatter)
        {
        }

        /// <summary>
        /// Only version 1 is understood. Any other version returns false, and an unknown type name
        /// makes Enum.Parse throw.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            bool result = false;

            AddTypes(formatter);

            if(nVersionId == 1)
            {
                SQLScriptType = (SQLScriptType) Enum.Parse(typeof(SQLScriptType),
                    formatter.ReadString("SQLScriptType"));
                Name = formatter.ReadString("Name");

                // For any other type, no body is read, matching Serialize.
                if(SQLScriptType == SQLScriptType.ExternalSQLFile)
                {
                    m_FileName = formatter.ReadString("FileName");
                }
                else if(SQLScriptType == SQLScriptType.InternalSQLScript)
                {
                    m_Script = formatter.ReadString("Script");
                }

                result = true;
            }
            return result;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write("SQLScriptType", SQLScriptType.ToString());
            formatter.Write("Name", Name);

            // These getters cannot throw here, because each branch checks the type they require.
            if(SQLScriptType == SQLScriptType.ExternalSQLFile)
            {
                formatter.Write("FileName", FileName);
            }
            else if(SQLScriptType == SQLScriptType.InternalSQLScript)
            {
                formatter.Write("Script", Script);
            }
        }
    }
}
