using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Pairs the columns of the two tables of a TableMapping, deciding per pair whether it is
    /// included and recording type warnings on the parent table's message list.
    /// </summary>
    public class FieldMappings : DataCompareMappings<FieldMapping, IndexField>
    {
        private readonly TableMapping m_ParentTable;

        /// <summary>
        /// Creates an empty FieldMappings object with the given parent.
        /// </summary>
        /// <param name="parent"></param>
        public FieldMappings(TableMapping parent)
            : base(PrepareString)
        {
            m_ParentTable = parent;
            Options = new EngineDataCompareOptions();
        }

        /// <summary>
        /// Creates an FieldMappings object with the given parent and contents of the 'fieldMappings' parameter.  
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="fieldMappings"></param>

        public FieldMappings(TableMapping parent, Mappings<FieldMapping, IndexField, EngineDataCompareOptions> fieldMappings)
            : base(fieldMappings)
        {
            m_ParentTable = parent;
        }

        /// <summary>
        /// Creates a FieldMappings using the passed collection of field mappings.  If the isMatching boolean is set then
        /// mappings that belong to the field mappings of the source's parent table are taken by reference from the
        /// field mappings of the new parent; all other mappings are cloned.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="fieldMappings"></param>
        /// <param name="isMatching"></param>
        public FieldMappings(TableMapping parent, FieldMappings fieldMappings, bool isMatching)
            : base(PrepareString)
        {
            m_ParentTable = parent;
            Options = fieldMappings.Options;

            // When matching, a mapping already held by the source's parent table is replaced by
            // the new parent's mapping of the same name, so both collections share one instance;
            // everything else is cloned so edits here cannot leak back.
            if (isMatching)
            {
                foreach (FieldMapping fm in fieldMappings)
                    if (fieldMappings.m_ParentTable.FieldMappings.Contains(fm))
                        Add((fm.Obj1 == null) ? parent.FieldMappings.FromTwo(fm.Obj2.FullyQualifiedName) : parent.FieldMappings.FromOne(fm.Obj1.FullyQualifiedName));
                    else
                        Add((FieldMapping) fm.Clone());
            }
            else
                foreach (FieldMapping fm in fieldMappings)
                    Add((FieldMapping) fm.Clone());
        }

        #region API - Join

        public void CreateMappings(Fields in1, Fields in2)
        {
            IndexFields field1 = CreateIndexFields(in1);
            IndexFields field2 = CreateIndexFields(in2);
            this.CreateMappings(field1, field2);
        }

        private IndexFields CreateIndexFields(IEnumerable<IField> fields)
        {
            // A null side yields null rather than an empty set, which the base pairing receives
            // unchanged.
            if (fields == null) return null;

            // Name case sensitivity comes from the context options, not from Options, so both
            // sides are indexed under the same rule and "Id" and "ID" pair only when the flag is
            // set.
            bool caseInsensitive = (Options.MappingOptions & MappingOptions.IgnoreCase) != 0;

            IndexFields result = new IndexFields(caseInsensitive);
            foreach (IField field in fields)
                result.Add(new IndexField(field));
            return result;
        }

        public void CreateMappings(IndexFields in1, IndexFields in2)
        {
            // No extra data is passed, so ShouldInclude always sees null for its third argument.
            base.CreateMappings(in1, in2, null, false);
        }

        #endregion

        /// <summary>
        /// Determines whether a given field should be included in a mapping based on flags in the mapping t look at.
        /// </summary>
        /// <returns>True if we should include this field in the mapping.</returns>
        protected override bool ShouldInclude(IndexField obj1, IndexField obj2, object extra)
        {
            // The field of whichever side exists drives every rule below, so for a one-sided
            // column only that side's flags count; with both present, only obj1's flags are
            // checked.
            IField field;
            if (null != obj1)
            {
                field = obj1.Field;
            }
            else if (null != obj2)
            {
                field = obj2.Field;
            }
            else
            {
                throw new MappingException("Unable to determine if field should be included as arguments are null.");
            }
            // Identity and timestamp columns are left out unless their include flags are set,
            // since their values are generated by the server and would otherwise always differ.
            if (field.Identity && ((Options.MappingOptions & MappingOptions.IncludeIdentities) == 0))
            {
                return false;
            }

            if (field.SqlType == DalbeBex.Engine.SqlType.Timestamp && ((Options.MappingOptions & MappingOptions.IncludeTimestamps) == 0))
            {
                return false;
            }
            
            // From a backup set, a computed column that is not persisted has no stored data to
            // read, so it is excluded.
            if (field.Database.DatabaseSource == DatabaseSource.Backup && field.Computed && !field.Persisted)
            {
                return false;
            }

            // Column sets are also excluded when reading from a backup.
            if (field.Database.DatabaseSource == DatabaseSource.Backup && field.ColumnSet)
            {
                return false;
            }
            
            return true;
        }


        /// <summary>
        /// <p>Creates a field mapping object between two Fields.</p>
        /// <p>Checks to see if the two columns can be compared, if they are comparable a successful field mapping is returned.
        /// If the columns cant be compared an unsuccessful mapping is added and returned.</p>
        /// </summary>
        /// <param name="field1">Field in object 1.</param>
        /// <param name="field2">Field in object 2.</param>
        /// <returns>FieldMapping object.</returns>
        public override FieldMapping Join(IndexField field1, IndexField field2)
        {
            // A missing second field means the column exists only in object 1, a missing first
            // field means only in object 2; both null goes to CreateFieldMapping and fails there
            // on the null dereference.
            var fieldMapping = field2 == null
                ? CreateFieldMappingForNoTargetField(field1) :
                  field1 == null
                        ? CreateFieldMappingForNoSourceField(field2)
                        : CreateFieldMapping(field1, field2);
            // The mapping is added here, so callers of Join must not add it again; OnValidate may
            // reject it on the way in.
            Add(fieldMapping);
            return fieldMapping;
        }

        private FieldMapping CreateFieldMapping(IndexField field1, IndexField field2)
        {
            FieldMapping fieldMapping;
            // Cannot compare computed expressions if connecting to a scripts folder
            if ((field1.Field.Computed || field2.Field.Computed) && (field1.Database.DatabaseSource == DatabaseSource.ScriptFolder || field2.Database.DatabaseSource == DatabaseSource.ScriptFolder))
            {
                // This is unsafe - if its a computed field due to a uniqueidentifier=newid()
                // or (newid()), they can still be compared as guids, but we don't currently
                // know that information.
                fieldMapping = new FieldMapping(field1, field2, FieldMappingStatus.UnableToCompare) { Include = false };
                m_ParentTable.Messages.Add(new Message("computed", "Computed column", m_ParentTable.Obj1, WarningSeverity.Information, "One of the fields {0} and {1} are computed - computed columns cannot be compared when one of the data sources is a scripts folder.", field1.FullyQualifiedName, field2.FullyQualifiedName));
            }
            else
            {
                // If the column don't match, only continue if it's truncation or rounding issue.
                TypeMapping.TypeCheck typeCheck = TypeMapping.GetTypeComparison(field1, field2);
                // Comparable is one bit among several warning bits, so a check such as
                // Comparable|Truncating still maps successfully and only adds warnings.
                if ((typeCheck & TypeMapping.TypeCheck.Comparable) != 0)
                {
                    fieldMapping = new FieldMapping(field1, field2, FieldMappingStatus.Success);
                    IEnumerable<Message> messages = GetTypeCheckMessages(field1, field2, typeCheck, m_ParentTable, Options.ComparisonOptions);
                    foreach (var message in messages)
                    {
                        m_ParentTable.Messages.Add(message);
                    }
                }
                else
                {
                    // Incomparable types keep the pair with Include false instead of dropping it,
                    // so the mismatch stays visible alongside the message.
                    fieldMapping = new FieldMapping(field1, field2, FieldMappingStatus.UnableToCompare) { Include = false };
                    m_ParentTable.Messages.Add(new Message("type", "Type mismatch", m_ParentTable.Obj1, WarningSeverity.Information, "The fields {0} and {1} have incomparable types {2} and {3}.", field1.FullyQualifiedName, field2.FullyQualifiedName, field1.Field.FullyQualifiedTypeName, field2.Field.FullyQualifiedTypeName));
                }
            }
            return fieldMapping;
        }

        private FieldMapping CreateFieldMappingForNoSourceField(IndexField field2)
        {
            // A column only in object 2 is included only when IncludeColumnsNotInObject2 is set;
            // otherwise it is kept as UnableToCompare with default inclusion.
            return ((Options.MappingOptions & MappingOptions.MissingFrom2AsInclude) == 0)
                            ? new FieldMapping(null, field2, FieldMappingStatus.UnableToCompare)
                            : new FieldMapping(null, field2, FieldMappingStatus.Success) { Include = true };
        }

        private FieldMapping CreateFieldMappingForNoTargetField(IndexField field1)
        {
            // Same rule for a column only in object 1, using IncludeColumnsNotInObject1.
            return ((Options.MappingOptions & MappingOptions.None) == 0)
                            ? new FieldMapping(field1, null, FieldMappingStatus.UnableToCompare)
                            : new FieldMapping(field1, null, FieldMappingStatus.Success) { Include = true };
        }


        /// <summary>
        /// Do field level type checking based on type check
        /// </summary>
        /// <param name="field1">first field</param>
        /// <param name="field2">second field</param>
        /// <param name="typeCheck">type check results</param>
        /// <param name="parentTable">parent table</param>
        /// <param name="comparisonOptions">comparison options</param>
        /// <returns>list of messages</returns>
        private IEnumerable<Message> GetTypeCheckMessages(IndexField field1, IndexField field2, TypeMapping.TypeCheck typeCheck, TableMapping parentTable, ComparisonOptions comparisonOptions)
        {
            // A result of exactly Comparable carries no warning bits, so nothing is yielded; each
            // set bit below yields one message, in this fixed order.
            if (typeCheck != TypeMapping.TypeCheck.Comparable)
            {
                // A collation warning is pointless when ForceBinaryCollation is on, because that
                // option already sidesteps the collation difference.
                if ((typeCheck & TypeMapping.TypeCheck.CollationMisMatch) != 0 &&
                    (comparisonOptions & ComparisonOptions.ForceBinaryCollation) == 0)
                {
                    yield return new Message("collation", "Collation mismatch", parentTable.Obj1, WarningSeverity.Information, "Collations on the fields {0} and {1} vary, results may be unpredictable -  consider using the Force Binary Collation option.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.Truncating) != 0)
                {
                    yield return new Message("truncate", "Truncate", parentTable.Obj1, WarningSeverity.Information, "Character fields {0} and {1} have different sizes, migrating the data may cause truncation.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.Rounding) != 0)
                {
                    yield return new Message("rounding", "Rounding", parentTable.Obj1, WarningSeverity.Information, "Decimal or numeric fields {0} and {1} have difference scales, migrating the data may cause rounding.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.Overflowing) != 0)
                {
                    yield return new Message("overflow", "Overflow", parentTable.Obj1, WarningSeverity.Information, "Decimal or numeric fields {0} and {1} have different precisions, migrating the data may cause overflows.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.XMLConversion) != 0)
                {
                    yield return new Message("xmlconversion", "XML conversion", parentTable.Obj1, WarningSeverity.Information, "A conversion to XML will occur when migrating from fields {0} to {1}, if the data isn't valid XML fragment this may cause errors.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.XMLSchema) != 0)
                {
                    yield return new Message("xmlschema", "XML schema", parentTable.Obj1, WarningSeverity.Information, "The XML fields {0} and {1} have XML schemas associated with them, if the migrating data is not valid against the schema of the other, errors will occur.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.GuidComparisonKey) != 0)
                {
                    yield return new Message("guidcomparisonkey", "GUID as comparison key", parentTable.Obj1, WarningSeverity.Information, "When using a uniqueidentifier as part of a comparison key and both fields are not uniqueidentifiers there may be unexpected behaviour. Only one of the fields {0} and {1} is a unique identifier.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
                if ((typeCheck & TypeMapping.TypeCheck.Clr) != 0)
                {
                    // The format arguments are passed although the text has no placeholders, so
                    // the field names do not appear in this message.
                    yield return new Message("clr", "CLR column", parentTable.Obj1, WarningSeverity.Information, "Because CLR columns can contain highly variable data,\r\ncomparison and deployment to other data types may\r\nfail or produce unexpected results.", field1.FullyQualifiedName, field2.FullyQualifiedName);
                }
            }
        }

        /// <summary>
        /// <p>Checks to see if the two columns can be mapped. </p>
        /// </summary>
        /// <param name="field1">Field in object 1.</param>
        /// <param name="field2">Field in object 2.</param>
        /// <returns>true if fields are mappable.</returns>
        public static bool CanBeMapped(IField field1, IField field2)
        {
            var typeCheck = TypeMapping.GetTypeComparison(field1, field2);
            // Same test Join uses, without side effects: no mapping is added and no message
            // raised.
            return ((typeCheck & TypeMapping.TypeCheck.Comparable) != 0);
        }

        /// <summary>
        /// Adds the mapping once OnValidate accepts it.
        /// </summary>
        public new void Add(FieldMapping value)
        {
            OnValidate(value);
            base.Add(value);
        }

        private void OnValidate(Mapping<IndexField> value)
        {
            var fieldMapping = value as FieldMapping;
            if (null == fieldMapping)
                throw new ArgumentException("FieldMappings only supports FieldMapping objects.");

            // The matching collection only accepts mappings flagged ValidForMatching; the null
            // check allows validation before a parent is attached.
            if (null != m_ParentTable && m_ParentTable.MatchingMappings == this && !fieldMapping.ValidForMatching)
                throw new ArgumentException("FieldMapping not valid for MatchingMappings.");
        }

        public new void Clear()
        {
            // Clearing the matching columns invalidates the index built from them, so the parent's
            // IndexMapping is reset before the entries go.
            if (m_ParentTable.MatchingMappings == this)
            {
                m_ParentTable.IndexMapping = null;
            }
            base.Clear();
        }
    }
}
