
/*
 * Reads partition function parameters from a backup, one row per parameter, with the owning
 * function's name and the base type name joined in. TableDefinition maps the columns straight
 * across except collation_name, which SCCollationResolver derives from the query's collation_id
 * column.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCPartitionParameterPopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn = null;
        private readonly BackupViews m_BackupViews;

        internal SCPartitionParameterPopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator implementation

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionParameters);
                BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionFunctions);
                BackupView vw2 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Types);
                // Only the types row whose user_type_id equals its system_type_id is joined, which
                // gives the base type name. For nchar and nvarchar the byte length is halved, so a
                // max_length of 40 reports 20. Rows are ordered by function id and then parameter
                // id, which keeps each function's parameters together and in order.
                return "SELECT \r\n" +
                            "pf.name AS functionname, \r\n" +
                            "(CASE WHEN types.name IN ('nchar', 'nvarchar') THEN p.max_length/2 ELSE p.max_length END) AS length,\r\n" +
                            "p.precision AS precision,\r\n" +
                            "p.scale AS scale,\r\n" +
                            "p.collation_id AS collation_id,\r\n" +
                            "p.parameter_id AS parameter_id,\r\n" +
                            "types.name AS typename\r\n" +
                        "FROM " + vw0.ViewName + " p \r\n" +
                        "LEFT JOIN " + vw1.ViewName + " AS pf ON pf.function_id=p.function_id\r\n" +
                        "LEFT JOIN " + vw2.ViewName + " AS types ON p.system_type_id=types.system_type_id AND types.system_type_id=types.user_type_id\r\n" +
                        "ORDER BY pf.function_id, parameter_id";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition();
                    m_Defn.Add(new TableDefinitionComponents("functionname",    DBTypes.TVarchar,   128, "functionname"));
                    m_Defn.Add(new TableDefinitionComponents("length",          DBTypes.TInt,		0, "length"));
                    // Precision and scale are stored as single bytes, unlike the int-typed length
                    // and parameter_id.
                    m_Defn.Add(new TableDefinitionComponents("precision",       DBTypes.TByte,		0, "precision"));
                    m_Defn.Add(new TableDefinitionComponents("scale",           DBTypes.TByte,		0, "scale"));
                    // collation_name has no column of its own in the query; SCCollationResolver is
                    // given the collation_id from each row and produces the value stored here.
                    m_Defn.Add(new TableDefinitionComponents("collation_name",  DBTypes.TVarchar,   128, new string[]{ "collation_id"},
                        new SCCollationResolver("collation_name", m_BackupViews)));
                    m_Defn.Add(new TableDefinitionComponents("parameter_id",    DBTypes.TInt,       0, "parameter_id"));
                    m_Defn.Add(new TableDefinitionComponents("typename",        DBTypes.TVarchar,   128, "typename"));
				}
                return m_Defn;
            }
        }
        #endregion ISCSimplePopulator implementation
    }
}
