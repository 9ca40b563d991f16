using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of ObjectPrivilege that the comparison, scripting and population code reads.
    /// </summary>
    public interface IObjectPrivilege
    {
        [Comparison(ComparisonType.None)] EOPrType PrivilegeTargetType { get; }
        [Comparison(ComparisonType.None)] string Schema { get; }
        [Comparison(ComparisonType.Parent)] string OtherSchema { get; }
        [Comparison(ComparisonType.Parent)] string Grantee { get; }
        [Comparison(ComparisonType.Parent)] string Owner { get; }
        [Comparison(ComparisonType.Parent)] string ObjectName { get; }
        [Comparison(ComparisonType.Parent)] string SubObjectName { get; }
        [Comparison(ComparisonType.Parent)] bool Grantable { get; }
        [Comparison(ComparisonType.Parent)] bool Hierarchy { get; }
        [Comparison(ComparisonType.Parent)] ObjectPrivilegeType PrivilegeType { get; }
        [Comparison(ComparisonType.Parent)] string UnknownPrivilegeType { get; }
        [Comparison(ComparisonType.Class)] ObjPrivTypeGroup TypeGroup { get; }
        [Comparison(ComparisonType.Parent)] bool ToPublic { get; }
        [Comparison(ComparisonType.Class)] ObjPrivRelevantColumns RelevantColumns { get; }
        [Comparison(ComparisonType.Class)] PrivScriptAs ScriptAs { get; }
        [Comparison(ComparisonType.Parent)] string ScriptedType { get; }
        [Comparison(ComparisonType.Parent)] bool IsSchemaRequired { get; }
        [Comparison(ComparisonType.Class)] object BindingKey { get; }
        [Comparison(ComparisonType.Parent)] bool? IsCircular { get; set; }
        [Comparison(ComparisonType.Parent)] bool IsExternal { get; }
        bool IsColumnRelevant(ObjPrivRelevantColumns column);
        string GetScriptedType();
        bool Equals(IObjectPrivilege other);
        IEqualityComparer<IObjectPrivilege> CreateComparator(IDictionary<string, string> OwnerMapping);
    }
}
