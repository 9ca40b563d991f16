/*
 * Supplies the query and layout for reading the files of CLR assemblies from a backup, and also
 * serves as the converter for the name column. The query keeps only rows whose assembly_id is at
 * least 65536 and orders them by assembly and then file, so the files of one assembly arrive
 * together in file_id order. The name column is registered with this object as its function, which
 * turns raw name values into strings.
 */
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCAssemblyFilePopulator : ISCSimplePopulator, TableDefinitionComponents.ITCFunction
    {
        private readonly BackupViews m_BackupViews;

        internal SCAssemblyFilePopulator(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        #region Implementation of ISCPopulator

        string ISCSimplePopulator.Sql
        {
            get
            {
                //build the sql query string
                var dbView = m_BackupViews.GetView((int)BackupViewTypesSql2005.AssemblyFiles);
                return @"SELECT 
                            assembly_id AS assembly_id, 
                            name AS name, 
                            file_id AS file_id, 
                            content AS content
                            FROM " + dbView.ViewName + @" 
                            WHERE assembly_id >= 65536
                            ORDER BY assembly_id, file_id";
            }
        }

        #region Implementation of ITCFunction

        object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args,
                                                              out bool saveMe)
        {
            // Always set to true, so this converter never causes a row to be dropped.
            saveMe = true;
            if (tdc.Name == "name")
            {
                // The name component lists a single internal name, so args holds just that
                // column's value. Strings pass through unchanged, and byte arrays are decoded as
                // UTF-16 little-endian text.
                object o = args[0];
                if (o == null)
                {
                    return null;
                }
                else if (o is string)
                {
                    return o;
                }
                else if (o.GetType() == typeof (byte[]))
                {
                    //it is an unicode string which is stored as bytes!!! 
                    return new UnicodeEncoding().GetString((byte[]) o);
                }
            }

            // Reached for any column other than name, and for name values that are neither strings
            // nor byte arrays.
            return null;
        }

        #endregion

        private TableDefinition m_Defn;

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                // Built once. The content column is a byte array, and the name column is passed
                // through this object's GetValue instead of being copied directly.
                if (m_Defn == null)
                {
                    //we use names like in bind
                    m_Defn = new TableDefinition
                                 {
                                     new TableDefinitionComponents("assembly_id", DBTypes.TInt, 0, "assembly_id"),
                                     new TableDefinitionComponents("name", DBTypes.TVarchar, 260, new[] {"name"},
                                                                   this),
                                     new TableDefinitionComponents("file_id", DBTypes.TInt, 0, "file_id"),
                                     new TableDefinitionComponents("content", DBTypes.TByteArray, -1, "content")
                                 };
                }
                return m_Defn;
            }
        }

        #endregion
    }
}
