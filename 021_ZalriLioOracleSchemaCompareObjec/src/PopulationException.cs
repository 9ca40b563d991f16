using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The catalog gave the factory rows it cannot make a model of; the message is formatted
    /// from its arguments.
    /// </summary>
    public class PopulationException : Exception
    {
        public PopulationException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected PopulationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Population failed: wraps the failure with the readers that had run (most recent first)
    /// and the field data read last, so the report shows where in the catalog it stopped.
    /// </summary>
    public sealed class DetailedPopulationException : PopulationException
    {
        public DetailedPopulationException(Exception innerException, object[][] readers, object[] lastFieldData, string[] details)
            : base(innerException.Message, innerException)
        {
            Readers = readers;
            LastFieldData = lastFieldData;
            Details = details;
        }

        public object[][] Readers { get; }
        public object[] LastFieldData { get; }
        public string[] Details { get; }
    }
}
