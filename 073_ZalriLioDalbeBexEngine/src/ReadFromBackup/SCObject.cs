
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// One row of a simple populator's query, bound straight from the reader it was built over:
    /// every column is taken as the reader holds it, under its own name. The reader must still be
    /// on the row when the object is bound, which the lazy enumeration makes sure of.
    /// </summary>
    internal sealed class SCObject : SCBindableBase
    {
        private readonly DatabaseHelperResultSet m_Reader;

        internal SCObject(DatabaseHelperResultSet reader)
        {
            m_Reader = reader;
        }

        public override object GetValue(string propertyName, TableDefinition tblDefn, out bool saveMe)
        {
            saveMe = true;
            return m_Reader[propertyName];
        }
    }
}
