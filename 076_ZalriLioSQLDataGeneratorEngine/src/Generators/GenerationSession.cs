/*
 * Bundles the connection properties with an output row and an input row, both read through
 * IDataRecord; the constructor sets each value once and the get-only properties only expose them.
 */
using System.Data;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public class GenerationSession
    {
        /// <summary>
        /// The constructor stores the references as given and does not check them for null.
        /// </summary>
        public GenerationSession(ConnectionProperties connectionProperties, IDataRecord outputRow, IDataRecord inputRow)
        {
            ConnectionProperties = connectionProperties;
            OutputRow = outputRow;
            InputRow = inputRow;
        }

        public ConnectionProperties ConnectionProperties { get; }

        /// <summary>
        /// The most recently generated row
        /// </summary>
        public IDataRecord OutputRow { get; }

        public IDataRecord InputRow { get; }
    }
}
