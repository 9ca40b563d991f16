using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A role granted to a user or role.
    /// </summary>
    public interface IRolePrivilege : PrivilegeBase.IBothOptions, PrivilegeBase.IScriptAs, IEquatable<IRolePrivilege>
    {
        [Comparison(ComparisonType.None)] string Grantee { get; }
        [Comparison(ComparisonType.Parent)] string Role { get; }
        [Comparison(ComparisonType.Parent)] bool DefaultRole { get; }
    }
}
