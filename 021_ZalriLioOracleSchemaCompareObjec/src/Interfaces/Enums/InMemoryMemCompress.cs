/*
 * Enumeration of in-memory MEMCOMPRESS levels. Parse accepts a level with or without a leading FOR
 * and treats bare QUERY or CAPACITY as their LOW variants.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class InMemoryMemCompress : EnumBase
    {
        public static readonly InMemoryMemCompress NoMemcompress = new InMemoryMemCompress("NO MEMCOMPRESS");

        public static readonly InMemoryMemCompress Dml = new InMemoryMemCompress("DML");

        public static readonly InMemoryMemCompress QueryLow = new InMemoryMemCompress("QUERY LOW");

        public static readonly InMemoryMemCompress QueryHigh = new InMemoryMemCompress("QUERY HIGH");

        public static readonly InMemoryMemCompress CapacityLow = new InMemoryMemCompress("CAPACITY LOW");

        public static readonly InMemoryMemCompress CapacityHigh = new InMemoryMemCompress("CAPACITY HIGH");

        private InMemoryMemCompress(string toString) : base(toString)
        {
        }

        public static InMemoryMemCompress Default
        {
            get { return QueryLow; }
        }

        public static InMemoryMemCompress Parse(string value)
        {
            value = (value ?? string.Empty).ToUpper();

            // Dropping a leading "FOR " lets "FOR QUERY HIGH" and "QUERY HIGH" reach the same
            // case. The check runs after upper-casing, so "for dml" also becomes "DML".
            if (value.StartsWith("FOR "))
            {
                value = value.Substring(4);
            }

            switch (value)
            {
                // Empty input returns QueryLow, the same value as Default; this covers null and a
                // bare "FOR ".
                case "":
                    return QueryLow;
                case "NO MEMCOMPRESS":
                    return NoMemcompress;
                case "DML":
                    return Dml;
                // A level named without LOW or HIGH resolves to LOW. For example, "FOR CAPACITY"
                // becomes "CAPACITY" and returns CapacityLow.
                case "QUERY":
                case "QUERY LOW":
                    return QueryLow;
                case "QUERY HIGH":
                    return QueryHigh;
                case "CAPACITY":
                case "CAPACITY LOW":
                    return CapacityLow;
                case "CAPACITY HIGH":
                    return CapacityHigh;
                default:
                    throw new Exception(string.Format("Unrecognised value for InMemoryMemCompress: {0}", value));
            }
        }
    }
}
