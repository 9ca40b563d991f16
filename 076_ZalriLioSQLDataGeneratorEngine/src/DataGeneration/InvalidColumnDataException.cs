/*
 * Exception that carries, alongside its message, the name of the column and the data value it
 * concerns, both readable after it is caught.
 */
using System;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    public class InvalidColumnDataException : Exception
    {
        public InvalidColumnDataException(string message, string columnName, object columnData) : base(message)
        {
            ColumnName = columnName;
            ColumnData = columnData;
        }

        public string ColumnName { get; private set; }

        public object ColumnData { get; private set; }
    }
}
