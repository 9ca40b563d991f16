/*
 * Decides which name each nested table is scripted under: either its real name, or a generated
 * temporary name that stays fixed for the lifetime of this options object.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common.Datatypes;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public sealed class NestedTableScriptOptions
    {
        private readonly bool m_UseTemporaryNames;
        private readonly Dictionary<NestedTable, string> m_NestedTables = new Dictionary<NestedTable, string>();

        public NestedTableScriptOptions(bool useTemporaryNames)
        {
            m_UseTemporaryNames = useTemporaryNames;
        }

        public Dictionary<NestedTable, string> NestedTable
        {
            get{ return m_NestedTables; }
        }

        /// <summary>
        /// Gets the name of the nested talbe (either temporary or permanent).
        /// </summary>
        public string GetName(NestedTable nestedTable)
        {
            string newName;

            // A cached entry wins even when temporary names are off, because the dictionary is
            // exposed through the NestedTable property and can be filled from outside.
            if(!m_NestedTables.TryGetValue(nestedTable, out newName))
            {
                if(m_UseTemporaryNames)
                {
                    newName = NameGenerator.GenerateRandomTempName();
                    // Only generated names are stored, so repeated calls for the same table return
                    // the same temporary name.
                    m_NestedTables.Add(nestedTable, newName);
                }
                else
                    newName = nestedTable.NestedTableName;
            }
            return newName;
        }
    }
}
