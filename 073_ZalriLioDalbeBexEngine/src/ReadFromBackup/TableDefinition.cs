/*
 * An ordered list of column definitions with a name-to-ordinal map that is built lazily.
 * PopulateColumnNames fills the map once, from a string array or from a result set's field names,
 * and later calls leave it as it is. Elements stays null until one of them runs.
 * GetSafeResultSetForOutput numbers the definitions in list order and passes them, with a wrapped
 * queryer, to the type-safe result set factory.
 */
using System;
using System.Collections.Generic;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class TableDefinition : List<TableDefinitionComponents>
    {
        /// <summary>
        /// Pairs a column definition with its position in the list.
        /// </summary>
        internal struct STableDefinitionComponents
        {
            internal readonly int i;
            internal readonly TableDefinitionComponents tabComp;

            internal STableDefinitionComponents(int i, TableDefinitionComponents tabComp)
            {
                this.i = i;
                this.tabComp = tabComp;
            }
        }

        private Dictionary<string, int> m_Elements;

        internal Dictionary<string, int> Elements
        {
            get
            {
                return m_Elements;
            }
        }

        /// <summary>
        /// Ordinals follow array positions, so {"a","b"} maps a to 0 and b to 1; Dictionary.Add
        /// throws on a repeated name.
        /// </summary>
        internal void PopulateColumnNames(string[] rgstr)
        {
            if (m_Elements == null)
            {
                m_Elements = new Dictionary<string, int>(rgstr.Length);
                for (int i = 0; i < rgstr.Length; ++i)
                {
                    m_Elements.Add(rgstr[i], i);
                }
            }
        }

        /// <summary>
        /// Null or empty field names are skipped but keep their ordinal slot, so fields "x", "",
        /// "y" map x to 0 and y to 2.
        /// </summary>
        internal void PopulateColumnNames(DatabaseHelperResultSet reader)
        {
            if (m_Elements == null)
            {
                int cCols;
                m_Elements = new Dictionary<string, int>(cCols = reader.FieldCount);
            for (int i = 0; i < cCols; ++i)
                {
                    string fieldName = reader.GetFieldName(i);

                    if (!String.IsNullOrEmpty(fieldName))
                    {
                        m_Elements.Add(fieldName, i);
                    }
                }
            }
        }

        internal DatabaseHelperResultSet GetSafeResultSetForOutput(SCCTBComponentQueryer queryer)
        {
            IList<STableDefinitionComponents> fields = new List<STableDefinitionComponents>();

            int i = 0;
            
            foreach(TableDefinitionComponents tabComp in this)
            {
            fields.Add(new STableDefinitionComponents(i, tabComp));
                
            i++;
            }

            return DatabaseHelperResultSetTypeSafe.NewInstance(fields, DatabaseHelperResultSetQueryer.NewInstance(queryer));
        }
    }
}
