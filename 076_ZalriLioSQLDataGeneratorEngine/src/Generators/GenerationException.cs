using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Raised when a column's value can not be generated.
    /// </summary>
    [Serializable]
    public class GenerationException : Exception
    {
        public GenerationException(string message) : base(message)
        {
        }

        public GenerationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
