using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Row
{
    /// <summary>
    /// Raised when a field's value is not available here, e.g. a server-assigned column in the
    /// preview.
    /// </summary>
    [Serializable]
    public class NotAvailableException : DataAccessException
    {
        internal NotAvailableException(string message, string field) : base(message, field)
        {
        }
    }
}
