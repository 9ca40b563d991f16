/*
 * Enumeration of ILM policy scopes, SEGMENT, GROUP or ROW, each rendering as its own keyword.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class IlmPolicyScope : EnumBase
    {
        public static readonly IlmPolicyScope Segment = new IlmPolicyScope("SEGMENT");

        public static readonly IlmPolicyScope Group = new IlmPolicyScope("GROUP");

        public static readonly IlmPolicyScope Row = new IlmPolicyScope("ROW");
        
        private IlmPolicyScope(string toString) : base(toString)
        {
        }

        public static IlmPolicyScope Parse(string value)
        {
            // Matching is case-insensitive and the input is not trimmed. Null becomes empty and,
            // with no empty case, throws.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                case "SEGMENT":
                    return Segment;
                case "GROUP":
                    return Group;
                case "ROW":
                    return Row;
                default:
                    throw new Exception(string.Format("Unrecognised value for IlmPolicyScope: {0}", value));
            }
        }
    }
}
