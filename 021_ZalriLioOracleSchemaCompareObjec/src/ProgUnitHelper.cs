/*
 * Converts between ObjectType and ProgUnitPrivilegeType for functions, procedures and packages, in
 * both directions; any other value throws ArgumentOutOfRangeException.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public static class ProgUnitHelper
    {
        /// <summary>
        /// Any other object type, such as Table, throws, with the parameter named value and the
        /// rejected value attached.
        /// </summary>
        public static ProgUnitPrivilegeType GetEquivalent(ObjectType value)
        {
            switch (value)
            {
                case ObjectType.Function:
                    return ProgUnitPrivilegeType.Function;
                case ObjectType.Procedure:
                    return ProgUnitPrivilegeType.Procedure;
                case ObjectType.Package:
                    return ProgUnitPrivilegeType.Package;
                default:
                    throw new ArgumentOutOfRangeException("value", value, null);
            }
        }

        /// <summary>
        /// Inverse of the overload above, so a round trip returns the starting value for each of
        /// the three supported members.
        /// </summary>
        public static ObjectType GetEquivalent(ProgUnitPrivilegeType value)
        {
            switch (value)
            {
                case ProgUnitPrivilegeType.Function:
                    return ObjectType.Function;
                case ProgUnitPrivilegeType.Procedure:
                    return ObjectType.Procedure;
                case ProgUnitPrivilegeType.Package:
                    return ObjectType.Package;
                default:
                    throw new ArgumentOutOfRangeException("value", value, null);
            }
        }
    }
}
