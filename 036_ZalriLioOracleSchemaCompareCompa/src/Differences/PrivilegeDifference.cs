/*
 * Compares two object privileges field by field. The grantee, owner, object name and sub-object
 * name checks are gated by the source's RelevantColumns bits, and all but the sub-object name pass
 * both values through the comparison's owner mapping. TypeGroup never counts as different.
 * Grantable, Hierarchy and PrivilegeType are always compared directly, and any set flag turns the
 * result to Different.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ObjectPrivilegeColumns = ZalriLio.Oracle.SchemaCompare.ObjectModel.ObjPrivRelevantColumns;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IObjectPrivilege))]
    [ComparisonMethod("Grantee", PropertyComparator.Custom, "IsGranteeDifferent")]
    [ComparisonMethod("SubObjectName", PropertyComparator.Custom, "IsSubObjectNameDifferent")]
    [ComparisonMethod("ObjectName", PropertyComparator.Custom, "IsObjectNameDifferent")]
    [ComparisonMethod("Owner", PropertyComparator.Custom, "IsOwnerDifferent")]
    [ComparisonMethod("TypeGroup", PropertyComparator.Custom, "IsTypeGroupDifferent")]
    public sealed class PrivilegeDifference : ObjectDifference<IObjectPrivilege>
    {
        internal PrivilegeDifference(DatabaseComparison comparison, IObjectPrivilege source, IObjectPrivilege target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Replaces a name with its OwnerMapping entry, or returns it unchanged if there is none.
        /// Both sides go through it. Example: with a mapping from A to B and no entry for B, owner
        /// A in source and B in target both become B, so OwnerDifferent is false.
        /// </summary>
        private string MapSchema(string schema)
        {
            if (!Comparison.OwnerMapping.TryGetValue(schema, out var result))
            {
                return schema;
            }
            return result;
        }

        /// <summary>
        /// Only the source's RelevantColumns is checked. If the ObjectName bit is clear there, the
        /// names are not compared at all and the result is false.
        /// </summary>
        private bool IsObjectNameDifferent(string objectName1, string objectName2, ComparisonState state)
        {
            if ((ObjectInSource.RelevantColumns & ObjectPrivilegeColumns.ObjectName) == 0)
            {
                return false;
            }
            return MapSchema(objectName1) != MapSchema(objectName2);
        }

        /// <summary>
        /// Gated by the ObjectName bit like the method above, but the names are compared as they
        /// stand, without owner mapping.
        /// </summary>
        private bool IsSubObjectNameDifferent(string subObjectName1, string subObjectName2, ComparisonState state)
        {
            if ((ObjectInSource.RelevantColumns & ObjectPrivilegeColumns.ObjectName) == 0)
            {
                return false;
            }
            return subObjectName1 != subObjectName2;
        }

        private bool IsOwnerDifferent(string owner1, string owner2, ComparisonState state)
        {
            if ((ObjectInSource.RelevantColumns & ObjectPrivilegeColumns.Owner) == 0)
            {
                return false;
            }
            return MapSchema(owner1) != MapSchema(owner2);
        }

        private bool IsGranteeDifferent(string grantee1, string grantee2, ComparisonState state)
        {
            if ((ObjectInSource.RelevantColumns & ObjectPrivilegeColumns.Grantee) == 0)
            {
                return false;
            }
            return MapSchema(grantee1) != MapSchema(grantee2);
        }

        /// <summary>
        /// Returns false for any pair, so TypeGroupDifferent is false after every CompareProperties
        /// call.
        /// </summary>
        private bool IsTypeGroupDifferent(ObjPrivTypeGroup typeGroup1, ObjPrivTypeGroup typeGroup2, ComparisonState state)
        {
            return false;
        }

        public bool GranteeDifferent { get; private set; }

        public bool SubObjectNameDifferent { get; private set; }

        public bool GrantableDifferent { get; private set; }

        public bool HierarchyDifferent { get; private set; }

        public bool TypeGroupDifferent { get; private set; }

        public bool OwnerDifferent { get; private set; }

        public bool ObjectNameDifferent { get; private set; }

        public bool PrivilegeTypeDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            GranteeDifferent = IsGranteeDifferent(ObjectInSource.Grantee, ObjectInTarget.Grantee, state);
            SubObjectNameDifferent = IsSubObjectNameDifferent(ObjectInSource.SubObjectName, ObjectInTarget.SubObjectName, state);
            // These three are compared without any RelevantColumns gate or mapping.
            GrantableDifferent = ObjectInSource.Grantable != ObjectInTarget.Grantable;
            HierarchyDifferent = ObjectInSource.Hierarchy != ObjectInTarget.Hierarchy;
            TypeGroupDifferent = IsTypeGroupDifferent(ObjectInSource.TypeGroup, ObjectInTarget.TypeGroup, state);
            OwnerDifferent = IsOwnerDifferent(ObjectInSource.Owner, ObjectInTarget.Owner, state);
            ObjectNameDifferent = IsObjectNameDifferent(ObjectInSource.ObjectName, ObjectInTarget.ObjectName, state);
            PrivilegeTypeDifferent = ObjectInSource.PrivilegeType != ObjectInTarget.PrivilegeType;
            // s is still Equal here, so one set flag is enough to make the result Different.
            if (s == ComparisonStatus.Equal && (GranteeDifferent || SubObjectNameDifferent || GrantableDifferent || HierarchyDifferent || TypeGroupDifferent || OwnerDifferent || ObjectNameDifferent || PrivilegeTypeDifferent))
            {
                s = ComparisonStatus.Different;
            }
            return s;
        }

        /// <summary>
        /// Marks all eight flags as different without reading either object.
        /// CompareTargetProperties below sets the same eight.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            GranteeDifferent = true;
            SubObjectNameDifferent = true;
            GrantableDifferent = true;
            HierarchyDifferent = true;
            TypeGroupDifferent = true;
            OwnerDifferent = true;
            ObjectNameDifferent = true;
            PrivilegeTypeDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            GranteeDifferent = true;
            SubObjectNameDifferent = true;
            GrantableDifferent = true;
            HierarchyDifferent = true;
            TypeGroupDifferent = true;
            OwnerDifferent = true;
            ObjectNameDifferent = true;
            PrivilegeTypeDifferent = true;
        }
    }
}
