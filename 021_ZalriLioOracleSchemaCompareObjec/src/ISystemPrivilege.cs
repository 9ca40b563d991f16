using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Represents a privilege on the system level in the database
    /// </summary>
    public interface ISystemPrivilege : PrivilegeBase.IBothOptions, PrivilegeBase.IPrivType<SystemPrivilegeType>, PrivilegeBase.IScriptAs, IEquatable<ISystemPrivilege>
    {
        /// <summary>
        /// Excluded from comparison, so two grants differing only in grantee are not reported as a
        /// difference.
        /// </summary>
        [Comparison(ComparisonType.None)]
        string Grantee { get; }
    }
}
