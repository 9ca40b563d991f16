/*
 * Enumeration of in-memory DISTRIBUTE settings whose rendered text is the clause keyword; Parse
 * accepts the same text in any case.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class InMemoryDistribute : EnumBase
    {
        public static readonly InMemoryDistribute Auto = new InMemoryDistribute("AUTO");

        public static readonly InMemoryDistribute ByRowidRange = new InMemoryDistribute("BY ROWID RANGE");

        public static readonly InMemoryDistribute ByPartition = new InMemoryDistribute("BY PARTITION");

        public static readonly InMemoryDistribute BySubpartition = new InMemoryDistribute("BY SUBPARTITION");

        private InMemoryDistribute(string toString) : base(toString)
        {
        }

        public static InMemoryDistribute Default
        {
            get { return Auto; }
        }

        public static InMemoryDistribute Parse(string value)
        {
            // Null and empty both reach the "" case and return Auto, the same value as Default.
            // Spacing must match exactly because the value is not trimmed, so "BY  PARTITION" with
            // two spaces throws.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "":
                case "AUTO":
                    return Auto;
                case "BY ROWID RANGE":
                    return ByRowidRange;
                case "BY PARTITION":
                    return ByPartition;
                case "BY SUBPARTITION":
                    return BySubpartition;
                default:
                    throw new Exception(string.Format("Unrecognised value for InMemoryDistribute: {0}", value));
            }
        }
    }
}
