/*
 * Exception type carrying a fixed default message, a caller-supplied message, or one built with
 * string.Format from a template and arguments.
 */
#region

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class IncomprehensibleConstraintException : Exception
    {
        public IncomprehensibleConstraintException() : base("Don't understand constraint")
        {
        }

        public IncomprehensibleConstraintException(string s)
            : base(s)
        {
        }

        /// <summary>
        /// A placeholder index beyond the supplied args makes string.Format throw FormatException
        /// before this exception exists.
        /// </summary>
        public IncomprehensibleConstraintException(string s, params object[] args) : base(string.Format(s, args))
        {
        }
    }
}
