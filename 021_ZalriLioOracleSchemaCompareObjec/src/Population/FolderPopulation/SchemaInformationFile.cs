/*
 * Stores one schema name in an XML file through the legacy serializer, using the root type name
 * SchemaInformation and version 1. SaveToFile and LoadFromFile each create a fresh formatter and
 * register that name for this type before writing or reading. Serialize writes a description and
 * the Name field, and Deserialize reads that field back.
 */
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    public class SchemaInformationFile : IZalriLioSerializable
    {
        private const string c_SerializedTypeName = "SchemaInformation";

        public int Version => 1;

        public string SchemaName => m_SchemaName;

        /// <summary>
        /// Leaves the schema name null until Deserialize sets it.
        /// </summary>
        public SchemaInformationFile()
        {
        }

        public SchemaInformationFile(string schemaName)
        {
            m_SchemaName = schemaName;
        }

        /// <summary>
        /// Reads Name whatever versionId is passed and always reports success.
        /// </summary>
        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            m_SchemaName = formatter.ReadString("Name");
            return true;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.WriteDescription("This is used instead of the folder name as some characters cannot be used when naming a folder");
            formatter.Write("Name", m_SchemaName);
        }

        public void SaveToFile(string file)
        {
            XMLSerializeFormatter xMLSerializeFormatter = new XMLSerializeFormatter();
            // The type name must be registered on each new formatter before it serializes the root
            // object.
            xMLSerializeFormatter.AddType(c_SerializedTypeName, typeof(SchemaInformationFile));
            xMLSerializeFormatter.SerializeRootObject(file, c_SerializedTypeName, this, Version);
        }
        
        public static SchemaInformationFile LoadFromFile(string file)
        {
            XMLSerializeFormatter xMLSerializeFormatter = new XMLSerializeFormatter();
            xMLSerializeFormatter.AddType(c_SerializedTypeName, typeof(SchemaInformationFile));
            // The registered name is passed as both string arguments, and the result is cast to
            // this type.
            return (SchemaInformationFile)xMLSerializeFormatter.DeserializeRootObject(file, c_SerializedTypeName, c_SerializedTypeName);
        }

        private string m_SchemaName;

    }
}
