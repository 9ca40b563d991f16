/*
 * Enumeration of per-partition INDEXING settings, ON, OFF or NONE, each rendering as its keyword.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class PartitionIndexing : EnumBase
    {
        public static readonly PartitionIndexing On = new PartitionIndexing("ON");

        public static readonly PartitionIndexing Off = new PartitionIndexing("OFF");

        public static readonly PartitionIndexing None = new PartitionIndexing("NONE");

        private PartitionIndexing(string toString) : base(toString)
        {
        }

        public static PartitionIndexing Default
        {
            get { return On; }
        }

        public static PartitionIndexing Parse(string value)
        {
            // Null and empty text parse to None, while Default is On, so missing text and Default
            // give different values. Other matching is case-insensitive and the input is not
            // trimmed.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "ON":
                    return On;
                case "OFF":
                    return Off;
                case "":
                case "NONE":
                    return None;
                default:
                    throw new Exception(string.Format("Unrecognised value for PartitionIndexing: {0}", value));
            }
        }
    }
}
