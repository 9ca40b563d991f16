/*
 * Two-valued enumeration of INDEXING settings, PARTIAL or FULL, with Full as Default.
 */
using System;
using ZalriLio.Oracle.Common;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class Indexing : EnumBase
    {
        public static readonly Indexing Partial = new Indexing("PARTIAL");

        public static readonly Indexing Full = new Indexing("FULL");

        private Indexing(string toString) : base(toString)
        {
        }

        public static Indexing Default
        {
            get { return Full; }
        }

        public static Indexing Parse(string value)
        {
            // Null and empty text return Default, so missing text parses to Full. Otherwise
            // matching is case-insensitive and the input is not trimmed.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "":
                    return Default;
                case "PARTIAL":
                    return Partial;
                case "FULL":
                    return Full;
                default:
                    throw new Exception(string.Format("Unrecognised value for Indexing: {0}", value));
            }
        }
    }
}
