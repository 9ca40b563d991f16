/*
 * Produces values for a sparse column set XML column. Before the first value, the tag name and
 * output-row position of every sparse field are looked up once. After that it yields column set
 * XML built from the session's current output row for as long as the caller keeps asking.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.DataConversion;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using System.Data.SqlClient;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.SparseColumns
{
    /// <summary>
    /// Provides support for populating a column set xml column
    /// </summary>
    class ColumnSetGenerator : IGenerator
    {
        private readonly SDGTable m_SDGTable;

        public ColumnSetGenerator(SDGTable sdgTable)
        {
            m_SDGTable = sdgTable;
        }

        /// <summary>
        /// Because this is an iterator, the connection and lookups run on the first MoveNext, not
        /// when GetEnumerator is called.
        /// </summary>
        public IEnumerator GetEnumerator(GenerationSession session)
        {
            List<string> sparseColumnTagNames = new List<string>();
            List<int> sparseColumnIndexes = new List<int>();
            List<SDGField> sparseSDGFields = new List<SDGField>();

            //Find the tag name used for each sparse column
            IDictionary<string, string> sparseColumnMapping;
            using( var connection = new SqlConnection(session.ConnectionProperties.ToString()) )
            {
                connection.Open();
                sparseColumnMapping = SparseColumnEngine.FindSparseColumnMapping(m_SDGTable.Table, connection);
            }

            // The three lists are filled together in SDGFields order, so the same position in each
            // refers to the same sparse field.
            foreach( SDGField sdgField in m_SDGTable.SDGFields )
            {
                if( sdgField.Field.Sparse )
                {
                    sparseSDGFields.Add(sdgField);
                    // Throws if the mapping has no entry under this field's name.
                    sparseColumnTagNames.Add(sparseColumnMapping[sdgField.Name]);
                    sparseColumnIndexes.Add(session.OutputRow.GetOrdinal(sdgField.Name));
                }
            }

            // The loop never ends. Each MoveNext reads whatever values OutputRow holds at that
            // moment, so the sparse columns must be filled before the column set is advanced.
            while( true )
            {
                yield return SparseColumnEngine.GenerateColumnSetXml(session.OutputRow, m_SDGTable, sparseSDGFields, sparseColumnIndexes, sparseColumnTagNames);
            }
        }
    }
}
