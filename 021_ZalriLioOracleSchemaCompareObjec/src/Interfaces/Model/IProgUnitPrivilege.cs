using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A role granted to a program unit.
    /// </summary>
    public interface IProgUnitPrivilege : PrivilegeBase.ITargetObject, PrivilegeBase.IScriptAs, IEquatable<IProgUnitPrivilege>
    {
        [Comparison(ComparisonType.Parent)] ProgUnitPrivilegeType PrivilegeType { get; }
        [Comparison(ComparisonType.Parent)] string Role { get; }
    }
}
