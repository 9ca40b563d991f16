/*
 * Two-valued enumeration of ILM policy actions, COMPRESSION or STORAGE, with a case-insensitive
 * Parse.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class IlmPolicyActionType : EnumBase
    {
        public static readonly IlmPolicyActionType Compression = new IlmPolicyActionType("COMPRESSION");

        public static readonly IlmPolicyActionType Storage = new IlmPolicyActionType("STORAGE");

        private IlmPolicyActionType(string toString) : base(toString)
        {
        }

        public static IlmPolicyActionType Default
        {
            get { return Compression; }
        }

        public static IlmPolicyActionType Parse(string value)
        {
            // Input is upper-cased but not trimmed. Null becomes empty, which matches no case and
            // throws, so Parse never falls back to Default.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "COMPRESSION":
                    return Compression;
                case "STORAGE":
                    return Storage;
                default:
                    throw new Exception(string.Format("Unrecognised value for IlmPolicyActionType: {0}", value));
            }
        }
    }
}
