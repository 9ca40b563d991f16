using System;

namespace ZalriLio.SQLDataGenerator.UI.Utilities
{
    /// <summary>
    /// Thrown on purpose by a test marker (the database tree's "$sa_test_exception" filter) so that
    /// error reporting can be exercised; callers let it through instead of logging it.
    /// </summary>
    public class TestException : Exception
    {
        public TestException(string message) : base(message)
        {
        }
    }
}
