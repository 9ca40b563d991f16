/*
 * Exception that carries, besides Message, a separate Description string; the two- and
 * three-argument constructors set it, the others leave it empty, and the three-argument form also
 * keeps the inner exception.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public class DescribedException : ApplicationException
    {
        private readonly string m_Description = string.Empty;

        public DescribedException()
        {
        }

        public DescribedException(string message)
            : base(message)
        {
        }

        public DescribedException(string message, string description)
            : base(message)
        {
            m_Description = description;
        }

        public DescribedException(string message, string description, Exception ex)
            : base(message, ex)
        {
            m_Description = description;
        }

        public string Description
        {
            get { return m_Description; }
        }
    }
}
