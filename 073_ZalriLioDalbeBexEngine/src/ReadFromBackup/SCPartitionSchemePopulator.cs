
/*
 * Reads partition schemes from a backup and joins each scheme to its partition function's name and
 * to the data spaces it maps to. The query returns one row per scheme and destination, and
 * TableDefinition maps its four columns straight across.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCPartitionSchemePopulator : ISCSimplePopulator
    {
        private TableDefinition m_Defn = null;
        private readonly BackupViews m_BackupViews;

        internal SCPartitionSchemePopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator implementation

        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionSchemes);
                BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.PartitionFunctions);
                BackupView vw2 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DestinationDataSpaces);
                BackupView vw3 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DataSpaces);
                // A scheme with several destinations repeats its id, name and function name on
                // each row, and ordering by data_space_id and then destination_id keeps a scheme's
                // rows together in destination order. Because every join is a LEFT JOIN, a scheme
                // without destinations still yields one row, with dataspace null.
                return "SELECT\r\n" + 
                        "s.data_space_id as data_space_id,\r\n" +
                        "s.name as name, \r\n" +
                        "f.name as functionname, \r\n" +
                        "d.name as dataspace\r\n" + 
                        "FROM " + vw0.ViewName + " s\r\n" + 
                        "LEFT JOIN " + vw1.ViewName + " AS f on f.function_id=s.function_id\r\n" + 
                        "LEFT JOIN " + vw2.ViewName + " AS dd ON dd.partition_scheme_id=s.data_space_id\r\n" + 
                        "LEFT JOIN " + vw3.ViewName + " AS d ON d.data_space_id=dd.data_space_id\r\n" + 
                        "ORDER BY s.data_space_id,dd.destination_id";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    // Built once on first access and cached in m_Defn.
                    m_Defn = new TableDefinition
                    {
                        new TableDefinitionComponents("data_space_id",      DBTypes.TInt,		0, "data_space_id"),
                        new TableDefinitionComponents("name",               DBTypes.TVarchar,	128, "name"),
                        new TableDefinitionComponents("functionname",       DBTypes.TVarchar,	128, "functionname"),
                        new TableDefinitionComponents("dataspace",          DBTypes.TVarchar,	128, "dataspace")
					};
                }
                return m_Defn;
            }
        }
        #endregion ISCSimplePopulator implementation
    }
}
