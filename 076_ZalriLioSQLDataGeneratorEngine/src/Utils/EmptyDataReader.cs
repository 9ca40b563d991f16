/*
 * A reader with zero columns whose Read always returns false, so it yields no rows, and any column
 * access throws ArgumentOutOfRangeException.
 */
using System;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    internal class EmptyDataReader : DataReaderBase
    {
        public override int FieldCount => 0;

        public override bool Read()
        {
            return false;
        }

        public override string GetName(int i)
        {
            throw new ArgumentOutOfRangeException("i");
        }

        public override object GetValue(int i)
        {
            throw new ArgumentOutOfRangeException("i");
        }
    }
}
