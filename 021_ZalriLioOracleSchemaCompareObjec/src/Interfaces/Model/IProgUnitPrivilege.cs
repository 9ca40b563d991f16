using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of ProgUnitPrivilege that the comparison, scripting and population code reads.
    /// </summary>
    public interface IProgUnitPrivilege
    {
        [Comparison(ComparisonType.Parent)] string ObjectName { get; }
        [Comparison(ComparisonType.Parent)] string Owner { get; }
        [Comparison(ComparisonType.Parent)] ProgUnitPrivilegeType PrivilegeType { get; }
        [Comparison(ComparisonType.Parent)] string Role { get; }
        [Comparison(ComparisonType.Class)] PrivilegeBase.PrivScriptAs ScriptAs { get; }
        bool Equals(IProgUnitPrivilege other);
    }
}
