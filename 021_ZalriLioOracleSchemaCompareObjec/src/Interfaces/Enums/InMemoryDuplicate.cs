/*
 * Enumeration of in-memory DUPLICATE settings; NoDuplicate is both the Default and the result of
 * parsing null or empty text.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class InMemoryDuplicate : EnumBase
    {
        public static readonly InMemoryDuplicate Duplicate = new InMemoryDuplicate("DUPLICATE");

        public static readonly InMemoryDuplicate DuplicateAll = new InMemoryDuplicate("DUPLICATE ALL");

        public static readonly InMemoryDuplicate NoDuplicate = new InMemoryDuplicate("NO DUPLICATE");

        private InMemoryDuplicate(string toString) : base(toString)
        {
        }

        public static InMemoryDuplicate Default
        {
            get { return NoDuplicate; }
        }

        public static InMemoryDuplicate Parse(string value)
        {
            // Matching ignores case but is otherwise exact: "duplicate all" returns DuplicateAll,
            // while text with trailing spaces falls to the exception.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "":
                case "NO DUPLICATE":
                    return NoDuplicate;
                case "DUPLICATE":
                    return Duplicate;
                case "DUPLICATE ALL":
                    return DuplicateAll;
                default:
                    throw new Exception(string.Format("Unrecognised value for InMemoryDuplicate: {0}", value));
            }
        }
    }
}
