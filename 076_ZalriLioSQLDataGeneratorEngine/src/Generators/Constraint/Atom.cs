/*
 * Defines Atom, an empty abstract base for Column, Literal and GetDateOffset, and Column, which
 * holds a column name and compares it with or without case.
 */
#region Using Statements

using System;

#endregion

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal abstract class Atom
    {

    }

    internal class Column : Atom
    {
        readonly bool m_CaseSensitive;

        public Column(string name, bool caseSensitive)
        {
            m_CaseSensitive = caseSensitive;
            // A leading bracket drops the first and last characters, so "[Order Id]" becomes
            // "Order Id"; name must not be null.
            Name = name.StartsWith("[") ? name.Substring(1, name.Length - 2) : name;
        }

        public string Name { get; }

        public override bool Equals(object obj)
        {
            return obj is Column && Equals((Column)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the name ignoring case so that columns which Equals treats as equal hash alike.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name)+201392938;
        }

        public bool Equals(Column column)
        {
            // Uses this instance's case flag, not the other column's.
            return String.Compare(Name, column.Name, !m_CaseSensitive) == 0;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
