using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// Keeps the rows of one unique index unique when its key columns come from several generators.
    /// A row whose key repeats an earlier row's restarts the last restartable generator of the key,
    /// one value further on than before, and the key is generated again; after MaxAttempts tries
    /// the row is left as it is.
    /// </summary>
    internal class RestartManager
    {
        private const int MaxAttempts = 1000;

        private readonly int[] m_Columns;
        private readonly HashSet<string> m_Keys = new HashSet<string>();
        private long m_Rows;
        private long m_Shift;

        public RestartManager(SDGTable sdgTable, Index index, GeneratorWrapper[] generatorWrappers, Indexes indexes)
        {
            m_Columns = index.Fields.Where(field => !field.Included)
                .Select(field => sdgTable.SDGFields.GetFieldIndex(field.Name)).Where(i => i >= 0).ToArray();
            GeneratorWrappers = m_Columns.Select(i => generatorWrappers[i]).Where(gw => gw != null).Distinct().ToList();
        }

        /// <summary>
        /// The generators that fill the index's key columns, each once.
        /// </summary>
        public List<GeneratorWrapper> GeneratorWrappers { get; }

        public void DoRestart(CurrentRow currentRow)
        {
            GeneratorWrapper restartable = GeneratorWrappers.LastOrDefault(gw => gw.CanRestart);
            for (int attempt = 0; !IsNewKey(currentRow) && restartable != null && attempt < MaxAttempts; attempt++)
            {
                m_Shift++;
                currentRow.RestartColumn(new List<GeneratorWrapper> { restartable }, new[] { m_Rows + m_Shift });
            }
            m_Rows++;
        }

        /// <summary>
        /// A key with a cell in error (GetValue throws) counts as new: that cell's error is the
        /// row's report.
        /// </summary>
        private bool IsNewKey(CurrentRow currentRow)
        {
            string key;
            try
            {
                key = string.Join("\u0001", m_Columns.Select(i => Convert.ToString(currentRow.GetValue(i), CultureInfo.InvariantCulture)));
            }
            catch (Exception)
            {
                return true;
            }
            return m_Keys.Add(key);
        }
    }
}
