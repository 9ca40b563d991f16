using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of RolePrivilege that the comparison, scripting and population code reads.
    /// </summary>
    public interface IRolePrivilege
    {
        [Comparison(ComparisonType.Parent)] string Grantee { get; }
        [Comparison(ComparisonType.Parent)] string Role { get; }
        [Comparison(ComparisonType.Parent)] bool AdminOption { get; }
        [Comparison(ComparisonType.Parent)] bool Common { get; }
        [Comparison(ComparisonType.Parent)] bool DefaultRole { get; }
        [Comparison(ComparisonType.Class)] PrivilegeBase.PrivScriptAs ScriptAs { get; }
        bool Equals(IRolePrivilege other);
    }
}
