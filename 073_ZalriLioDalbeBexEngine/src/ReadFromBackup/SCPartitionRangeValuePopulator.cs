
/*
 * Reads partition range boundary values from a backup, with the owning function's name joined in
 * and rows ordered by function and parameter. GetSpecialReader wraps the row reader so the value
 * column passes through a SQL Server type mapper together with the __valueDataType column.
 * TableDefinition maps the five query columns straight across.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCPartitionRangeValuePopulator : ISCSimplePopulator, ISpecialReaderInterface
    {
        private TableDefinition m_Defn = null;
        private readonly BackupViews m_BackupViews;

        internal SCPartitionRangeValuePopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISpecialReaderInterface implementation

        /// <summary>
        /// The value and type column names passed here must stay equal to the aliases in Sql;
        /// __valueDataType is the alias given to value_type.
        /// </summary>
        DatabaseHelperResultSet ISpecialReaderInterface.GetSpecialReader(DatabaseHelperResultSet reader)
        {
            return DatabaseHelperTypeMapper.NewInstance(reader,
                new string[] { "value" }, new string[] { "__valueDataType" }, new TypeMapperSqlServer());
        }

        #endregion ISpecialReaderInterface implementation

        #region ISCSimplePopulator implementation

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionFunctions);
                BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionRangeValues);
                // The LEFT JOIN keeps a range value even when no partition function row matches
                // it, and functionname is then null.
                return "SELECT \r\n" +
                        "pf.name AS functionname,\r\n" +
                        "pr.value AS value,\r\n" +
                        "pr.binaryvalue AS binaryvalue,\r\n" +
                        "pr.boundary_id AS boundary_id,\r\n" +
                        "pr.value_type AS __valueDataType\r\n" +
                        "FROM " + vw1.ViewName + " pr \r\n" +
                        "LEFT JOIN " + vw0.ViewName + " AS pf ON pf.function_id=pr.function_id\r\n" +
                        "ORDER BY pr.function_id, pr.parameter_id";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition
                    {
                        new TableDefinitionComponents("functionname",       DBTypes.TVarchar,	128,    "functionname"),
						new TableDefinitionComponents("value",              DBTypes.TByteArray, 4000,   "value"),
                        new TableDefinitionComponents("binaryvalue",        DBTypes.TByteArray, 4000,   "binaryvalue"),
                        new TableDefinitionComponents("boundary_id",        DBTypes.TInt,		0,      "boundary_id"),
                        new TableDefinitionComponents("__valueDataType",    DBTypes.TInt,		0,      "__valueDataType")
					};
                }
                return m_Defn;
            }
        }
        #endregion ISCSimplePopulator implementation
    }
}
