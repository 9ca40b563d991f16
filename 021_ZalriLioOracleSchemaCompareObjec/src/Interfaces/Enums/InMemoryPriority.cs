/*
 * Enumeration of in-memory PRIORITY levels from NONE to CRITICAL, each rendering as its keyword,
 * with None as Default.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class InMemoryPriority : EnumBase
    {
        public static readonly InMemoryPriority None = new InMemoryPriority("NONE");

        public static readonly InMemoryPriority Low = new InMemoryPriority("LOW");

        public static readonly InMemoryPriority Medium = new InMemoryPriority("MEDIUM");

        public static readonly InMemoryPriority High = new InMemoryPriority("HIGH");

        public static readonly InMemoryPriority Critical = new InMemoryPriority("CRITICAL");

        private InMemoryPriority(string toString) : base(toString)
        {
        }

        public static InMemoryPriority Default
        {
            get { return None; }
        }

        public static InMemoryPriority Parse(string value)
        {
            // Matching is case-insensitive and the input is not trimmed. Null and empty text
            // return None, the same value as Default, and any other spelling, such as "HIGHEST",
            // throws.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "":
                case "NONE":
                    return None;
                case "LOW":
                    return Low;
                case "MEDIUM":
                    return Medium;
                case "HIGH":
                    return High;
                case "CRITICAL":
                    return Critical;
                default:
                    throw new Exception(string.Format("Unrecognised value for InMemoryPriority: {0}", value));
            }
        }
    }
}
