/*
 * Enumeration of ILM policy conditions, which Parse reaches from either the short condition names
 * or the longer time-based spellings.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums
{
    public class IlmPolicyConditionType : EnumBase
    {
        public static readonly IlmPolicyConditionType NoAccess = new IlmPolicyConditionType("NO ACCESS");

        public static readonly IlmPolicyConditionType NoModification = new IlmPolicyConditionType("NO MODIFICATION");

        public static readonly IlmPolicyConditionType Creation = new IlmPolicyConditionType("CREATION");

        public static readonly IlmPolicyConditionType UserDefined = new IlmPolicyConditionType("USER DEFINED");

        private IlmPolicyConditionType(string toString) : base(toString)
        {
        }

        public static IlmPolicyConditionType Parse(string value)
        {
            // Matching is case-insensitive but the input is not trimmed; null and empty text map
            // to NoAccess.
            value = (value ?? string.Empty).ToUpper();

            switch (value)
            {
                // Each time-based spelling shares a case with its short name. For example, "last
                // modification time" upper-cases to "LAST MODIFICATION TIME" and returns
                // NoModification.
                case "":
                case "LAST ACCESS TIME":
                case "NO ACCESS":
                    return NoAccess;
                case "LAST MODIFICATION TIME":
                case "NO MODIFICATION":
                    return NoModification;
                case "CREATION TIME":
                case "CREATION":
                    return Creation;
                case "USER DEFINED":
                    return UserDefined;
                default:
                    throw new Exception(string.Format("Unrecognised value for IlmPolicyConditionType: {0}", value));
            }
        }
    }
}
