/*
 * Groups a table's foreign keys that share local columns and builds the SELECT text that fetches
 * candidate value tuples for one group. BuildForeignKeyGroups links keys through shared field
 * names and walks each connected set of keys into a ForeignKeyGroup with its flags and partial
 * unique column sets. CreateForeignKeyProperties wraps fresh groups in ForeignKeyProperty objects.
 * RemapForeignKeyProperties rebuilds the groups against a table's current schema and matches them
 * to existing properties by field names. GetForeignKeyPropertySQL joins the referenced tables on
 * shared columns and, in append mode, can exclude tuples that clash with rows already in the
 * target table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.DalbeBex.Engine.Model;
using System.Data.SqlTypes;
using System.Data;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys
{
    /// <summary>
    /// Holds the result of grouping. The lists passed in are kept by reference, not copied. Fields
    /// lists each local column once, under the first key that used it.
    /// </summary>
    internal class ForeignKeyGroup
    {
        private readonly List<Field> m_Fields;
        private readonly List<ForeignKey> m_ForeignKeys;

        public ForeignKeyGroup(bool hasUniqueFields, bool nullable, bool simpleLocalReference, bool hasLocalFKs, List<Field> fields, List<ForeignKey> foreignKeys, List<UniqueColumns> columnsToMakeUnique)
        {
            HasUniqueColumns = hasUniqueFields;
            Nullable = nullable;
            SimpleLocalReference = simpleLocalReference;
            HasLocalFKs = hasLocalFKs;
            m_Fields = fields;
            m_ForeignKeys = foreignKeys;
            ColumnsToMakeUnique = columnsToMakeUnique;
        }

        public IList<Field> Fields
        {
            get { return m_Fields; }
        }

        public IList<ForeignKey> ForeignKeys
        {
            get { return m_ForeignKeys; }
        }

        public List<UniqueColumns> ColumnsToMakeUnique { get; }

        public bool HasUniqueColumns { get; }

        public bool Nullable { get; }

        public bool SimpleLocalReference { get; }

        public bool HasLocalFKs { get; }
    }

    internal static class ForeignKeyEngine
    {

        /// <summary>
        /// Each key in the group becomes a referenced table aliased tlb0, tlb1 and so on. The first
        /// referenced column seen for each local column name is recorded in linkedFields and is
        /// later selected. For keys A(x,y) and B(y,z), y maps to a column of tlb0, and B's y
        /// produces an ON condition equating that column with B's referenced column on tlb1.
        /// </summary>
        public static string GetForeignKeyPropertySQL(SDGTable sdgTable, int rowsToReturn, bool restartable, ForeignKeyProperty foreignKeyProperty)
        {
            var foreignKeyGroup = foreignKeyProperty.ForeignKeyGroup;
            var linkedFields = new Dictionary<string, string>();
            var whereClause = new StringBuilder();
            var fromClause = new StringBuilder();
            for (int i = 0; i < foreignKeyGroup.ForeignKeys.Count; i++)
            {
                var tableAlias = string.Format("tlb{0}", i);
                var foreignKey = foreignKeyGroup.ForeignKeys[i];
                fromClause.AppendFormat(fromClause.Length == 0 ? "\tFROM " : "\t\tINNER JOIN ");
                fromClause.AppendFormat("{0} AS {1}\r\n", foreignKey.ReferencedTable.FullyQualifiedName, tableAlias);

                StringBuilder onClause = new StringBuilder();

                for (int j = 0; j < foreignKey.Fields.Count; j++)
                {
                    var referencedField = foreignKey.ReferencedFields[j];

                    var newField = foreignKey.Fields[j];
                    // A local column already supplied by an earlier key becomes a join condition,
                    // so both referenced tables must agree on its value. A nullable referenced
                    // column also gets IS NOT NULL, so null values never become candidates.
                    if (linkedFields.ContainsKey(newField.Name))
                    {
                        if (onClause.Length == 0)
                            onClause.Append("\t\t\tON ");
                        else
                            onClause.Append("\t\t\tAND ");

                        onClause.AppendFormat("{0} = {1}.[{2}]\r\n", linkedFields[newField.Name], tableAlias, referencedField.Name);
                        if (referencedField.AllowNulls)
                            onClause.AppendFormat("\t\t\tAND {0}.[{1}] IS NOT NULL\r\n", tableAlias, referencedField.Name);
                    }
                    else
                    {
                        // On first sight, the referenced column becomes the expression for this
                        // local column. Nullable ones are filtered in WHERE instead of ON, because
                        // a FROM table has no ON clause.
                        var field = string.Format("{0}.[{1}]", tableAlias, referencedField.Name);

                        linkedFields[newField.Name] = field;
                        if (referencedField.AllowNulls)
                        {
                            whereClause.AppendFormat(whereClause.Length == 0
                                                         ? "\t\tWHERE "
                                                         : "\t\tAND ");
                            whereClause.AppendFormat("{0} IS NOT NULL\r\n", field);
                        }
                    }
                }
                fromClause.Append(onClause);
             
            }

            // In append mode, each partial unique column set gets a left join to the target table
            // on the columns this group supplies. IS NULL on the set's first column then keeps
            // only tuples that have no matching existing row.
            if (sdgTable.Append)
            {
                for (int i = 0; i < foreignKeyGroup.ColumnsToMakeUnique.Count; i++)
                {
                    var uniqueColumns = foreignKeyGroup.ColumnsToMakeUnique[i];
                    fromClause.AppendFormat("\t\tLEFT OUTER JOIN {0} AS UniqueCol{1}\r\n", sdgTable.FullyQualifiedName, i);
                    StringBuilder onClause = new StringBuilder();
                    foreach (var field in uniqueColumns.Fields)
                    {
                        if (linkedFields.ContainsKey(field.Name))
                        {
                            onClause.Append(onClause.Length == 0 ? "\t\t\tON " : "\t\t\tAND ");
                            onClause.AppendFormat("UniqueCol{0}.[{1}] = {2}\r\n", i, field.Name, linkedFields[field.Name]);
                        }
                    }
                    fromClause.Append(onClause);
                    whereClause.AppendFormat(whereClause.Length == 0 ? "\t\tWHERE " : "\t\tAND ");
                    whereClause.AppendFormat("UniqueCol{0}.[{1}] IS NULL\r\n", i, uniqueColumns.Fields[0].Name);
                }
            }

			// Except for RepeatForever, append mode also excludes tuples already present in the
			// target table. Normal compares every target field the group supplies; other methods
			// compare only fields marked Unique. If no field qualifies, no join is added.
			if (foreignKeyProperty.ForeignKeyFillMethod != ForeignKeyFillMethod.RepeatForever)
			{
                if (sdgTable.Append)
                {
                    var fields = new StringBuilder();
                    foreach (var sdgField in sdgTable.SDGFields)
                    {
                        if (sdgField.Unique || (foreignKeyProperty.ForeignKeyFillMethod == ForeignKeyFillMethod.Normal))
                            if (linkedFields.ContainsKey(sdgField.Field.Name))
                            {
                                fields.Append(fields.Length == 0 ? "\t\t\tON " : "\t\t\tAND ");
                                fields.AppendFormat("ExistingRows.[{0}] = {1}\r\n", sdgField.Name, linkedFields[sdgField.Field.Name]);
							}
                    }
                    if (fields.Length > 0)
                    {
                        fromClause.AppendFormat("\t\tLEFT OUTER JOIN {0} AS ExistingRows\r\n", sdgTable.FullyQualifiedName);
                        fromClause.Append(fields);
                        whereClause.AppendFormat(whereClause.Length == 0 ? "\t\tWHERE " : "\t\tAND ");
                        // With no match in the left join, every ExistingRows column reads null, so
                        // testing the first SDG field is enough to detect absence.
                        whereClause.AppendFormat("ExistingRows.[{0}] IS NULL\r\n", sdgTable.SDGFields[0].Name);
                    }
                }
			}

			var selectClause = new StringBuilder();
			for ( int i = 0; i < foreignKeyGroup.Fields.Count; i++)
			{
				var field = foreignKeyGroup.Fields[i];
				// Every group field has an entry, because group fields come from the keys walked
				// above.
				var fieldString = linkedFields[field.Name];

				if (selectClause.Length != 0)
					selectClause.Append(", ");

				//for a fix for 9608, we have to convert timestamp columns to binary 
				//to make sure that they are returned in the resultset
				var sqlDataType = ZalriLio.SQLDataGenerator.Engine.Utils.FieldUtils.GetBaseSqlType(field);
				if (sqlDataType == SqlType.Timestamp)
				{
					selectClause.Append("CONVERT(VARBINARY(MAX), ");
					selectClause.Append(fieldString);
					selectClause.Append(")");
				}
				else
				{
					selectClause.Append(fieldString);					
				}
				// For restartable queries, each selected column gets its own "greater than
				// @ParamN" filter, where N is the field's position. Each column is compared
				// separately, and the caller must supply every parameter.
				if (restartable)
				{
					whereClause.AppendFormat(whereClause.Length == 0 ? "\t\tWHERE " : "\t\tAND ");
					whereClause.AppendFormat("{0} > @Param{1}\r\n", fieldString, i);
				}
			}

			var top = "";

			// A negative count means no TOP. Zero gives TOP 0 and so returns no rows.
			if (rowsToReturn >= 0)
				top = string.Format("TOP {0} ", rowsToReturn);

			var sqlString = new StringBuilder();
			// The result reads "SELECT TOP n cols", then the FROM and join lines, then the WHERE
			// lines in the order they were built.
			sqlString.AppendFormat("SELECT {0}{1} \r\n", top, selectClause);
			sqlString.Append(fromClause);
			sqlString.Append(whereClause);
			return sqlString.ToString();
		}

		/// <summary>
		/// Produces one property per group, in the order the groups were built.
		/// </summary>
		public static ForeignKeyProperties CreateForeignKeyProperties(Table table)
		{
            List<ForeignKeyGroup> foreignKeyGroups = BuildForeignKeyGroups(table);

            List<ForeignKeyProperty> foreignKeyProperties = new List<ForeignKeyProperty>(foreignKeyGroups.Count);
			foreignKeyProperties.AddRange(foreignKeyGroups.Select(fkGroup => new ForeignKeyProperty(fkGroup)));
			return new ForeignKeyProperties(foreignKeyProperties);
		}

	    /// <summary>
	    /// Existing properties whose field names match a new group get that group, and groups with
	    /// no match get new properties.
	    /// </summary>
	    public static void RemapForeignKeyProperties(SDGTable sdgTable, Table table)
	    {
            var foreignKeyGroups = BuildForeignKeyGroups(table);
            var foreignKeyProperties = sdgTable.ForeignKeyProperties;
            foreach (var newGroup in foreignKeyGroups)
            {
                var foundProperty = GetForeignKeyProperty(newGroup, foreignKeyProperties);
                if (foundProperty == null)
                    foreignKeyProperties.AddForeignKeyProperty(new ForeignKeyProperty (newGroup));
                else
                    foundProperty.ForeignKeyGroup = newGroup;
            }

            // Walking backwards keeps the indexes still to be visited valid as entries are
            // removed. Any property whose group is still null is dropped.
            for (var i = foreignKeyProperties.Count - 1; i >= 0; i--)
            {
                if (foreignKeyProperties[i].ForeignKeyGroup == null)
                    foreignKeyProperties.RemoveForeignKeyProperty(i);
            }
	    }

        /// <summary>
        /// A property matches when it has the same number of fields and every group field name is
        /// among its field names. Order does not matter.
        /// </summary>
        private static ForeignKeyProperty GetForeignKeyProperty(ForeignKeyGroup foreignKeyGroup, IEnumerable<ForeignKeyProperty> foreignKeyProperties)
        {
            foreach (var foreignKeyProperty in foreignKeyProperties)
            {
                if (foreignKeyGroup.Fields.Count == foreignKeyProperty.Fields.Count &&
                    foreignKeyGroup.Fields.All(field => foreignKeyProperty.Fields.Find(s => s == field.Name) != null))
                {
                    return foreignKeyProperty;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a list of groups of foreign keys which are interlinked.
        /// This allows us to do selects which return values from foreign keys which are interlinked.
        /// </summary>
        internal static List<ForeignKeyGroup> BuildForeignKeyGroups(Table table)
        {
            // Ordinal comparison means field names link keys only when they match exactly,
            // including case.
            var fieldNameToForeignKeyLookup = new Dictionary<string, LinkedForeignKey>(StringComparer.Ordinal);
            var linkedForeignKeys = new List<LinkedForeignKey>();
            foreach (ForeignKey foreignKey in table.ForeignKeys)
            {
                // Self-referencing keys are never placed in a group.
                if (ForeignKeyUtils.IsSelfReferencingKey(table, foreignKey))
                    continue;
                LinkedForeignKey linkedForeignKey = new LinkedForeignKey(foreignKey);
                linkedForeignKeys.Add(linkedForeignKey);
                
                foreach (Field field in foreignKey.Fields)
                {
                    // A column already claimed by an earlier key links the two keys both ways and
                    // is not added to this key's Fields. For A(x,y) then B(y,z), A.Fields is x and
                    // y, B.Fields is z, and A and B are linked. Two shared columns add duplicate
                    // links, which the Visted check makes harmless.
                    if (fieldNameToForeignKeyLookup.ContainsKey(field.Name))
                    {
                        var foreignKeyWithMatch = fieldNameToForeignKeyLookup[field.Name];
                        foreignKeyWithMatch.LinkedForeignKeys.Add(linkedForeignKey);
                        linkedForeignKey.LinkedForeignKeys.Add(foreignKeyWithMatch);
                    }
                    else
                    {
                        fieldNameToForeignKeyLookup[field.Name] = linkedForeignKey;
                        linkedForeignKey.Fields.Add(field);
                    }
                }
            }

            var foreignKeyGroups = new List<ForeignKeyGroup>();

            // Each unvisited key starts a depth-first walk that collects its whole connected set.
            // The groups therefore follow the order of table.ForeignKeys.
            foreach (var linkedForeignKey in linkedForeignKeys)
            {
                if (!linkedForeignKey.Visted)
                {
                    List<ForeignKey> foreignKeys = new List<ForeignKey>();
                    List<Field> fields = new List<Field>();

                    VistLinkedForeignKey(linkedForeignKey, foreignKeys, fields);
                    var uniqueColumns = GetUniqueColumns(table, foreignKeys);
                    bool fkUnique;
                    bool fkNullable;
                    bool fkSimpleReference;
                    bool fkHasLocalFKs;
                    GetFKGroupProperties(fields, foreignKeys, table, out fkUnique, out fkNullable, out fkSimpleReference, out fkHasLocalFKs);
                    foreignKeyGroups.Add(new ForeignKeyGroup(fkUnique, fkNullable, fkSimpleReference, fkHasLocalFKs, fields, foreignKeys, uniqueColumns));
                }
            }

            return foreignKeyGroups;
        }

		/// <summary>
		/// hasUniqueFields is true if any unique index has one of the group's fields as a key
		/// column rather than an included one. nullable needs every field to allow nulls.
		/// hasLocalFKs is true when a key references a table with this table's name and owner, and
		/// simpleLocalReference additionally needs exactly one key.
		/// </summary>
		private static void GetFKGroupProperties(List<Field> fields, List<ForeignKey> foreignKeys, Table table, out bool hasUniqueFields, out bool nullable, out bool simpleLocalReference, out bool hasLocalFKs)
		{
			hasUniqueFields = false;
			foreach (Index index in table.Indexes)
			{
				if (DalbeBexIndexHelper.IsUnique(index) && fields.Any(field => index.Fields [field.Name] != null && index.Fields[field.Name].Included == false))
				{
					hasUniqueFields = true;
					break;
				}
			}
			nullable = fields.All(field => field.AllowNulls);
			hasLocalFKs = foreignKeys.Any(foreignKey => foreignKey.ReferencedTable.Name == table.Name && foreignKey.ReferencedTable.Owner == table.Owner);
			simpleLocalReference = hasLocalFKs && foreignKeys.Count == 1;
		}

		/// <summary>
		/// Collects the key columns of each unique index that some key in the group covers only in
		/// part. For an index on (a,b), a key on (a,c) matches one of its two fields, so the index
		/// is added. A key on (a,b) matches fully, and a key on (c) matches none, so both are
		/// skipped. Sets with the same count and names are added once.
		/// </summary>
		private static List<UniqueColumns> GetUniqueColumns(Table table, List<ForeignKey> foreignKeys)
        {
            List<UniqueColumns> uniqueColumns = new List<UniqueColumns>();

            foreach (Index index in table.Indexes)
            {
                if (DalbeBexIndexHelper.IsUnique(index))
                {
                    var fields = new List<IndexField>(index.Fields.Count);
                    fields.AddRange(index.Fields.Where(field => field.Included == false));
                    foreach (ForeignKey foreignKey in foreignKeys)
                    {
                        var matchingFields =
                            foreignKey.Fields.Count(
                                field => index.Fields[field.Name] != null && !index.Fields[field.Name].Included);

						if (matchingFields <= 0 || matchingFields == foreignKey.Fields.Count) continue;
						var containsIndex = false;
						foreach (UniqueColumns columns in uniqueColumns)
						{
							if (fields.Count != columns.Fields.Count || !fields.All(field => columns.Fields.Exists(f => f.Name == field.Name))) continue;
							containsIndex = true;
							break;
						}

						if (!containsIndex)
						{
							uniqueColumns.Add(new UniqueColumns(fields));
						}
					}
                }
            }

            return uniqueColumns;
        }

        /// <summary>
        /// A graph node for one key. Fields holds only the columns this key claimed first, and
        /// Visted marks nodes already placed in a group.
        /// </summary>
        private class LinkedForeignKey
        {
            public readonly ForeignKey ForeignKey;
            public readonly List<Field> Fields = new List<Field>();
            public readonly List<LinkedForeignKey> LinkedForeignKeys = new List<LinkedForeignKey>();
            public bool Visted;

            public LinkedForeignKey(ForeignKey foreignKey)
            {
                ForeignKey = foreignKey;
            }
        }

        /// <summary>
        /// Recursion depth grows with the length of a chain of linked keys. Fields are appended in
        /// visit order.
        /// </summary>
        private static void VistLinkedForeignKey(LinkedForeignKey linkedForeignKey, List<ForeignKey> foreignKeys, List<Field> fields)
        {
            linkedForeignKey.Visted = true;
            AddFKIfNotExists(foreignKeys, linkedForeignKey.ForeignKey);
            fields.AddRange(linkedForeignKey.Fields);
            foreach (LinkedForeignKey newLinkedForeignKey in linkedForeignKey.LinkedForeignKeys)
            {
                if (!newLinkedForeignKey.Visted)
                {
                    VistLinkedForeignKey(newLinkedForeignKey, foreignKeys, fields);
                }
            }
        }

        /// <summary>
        /// Two keys count as the same when they reference a table with the same name and owner and
        /// their local and referenced column names match pair by pair in order. A duplicate is not
        /// added.
        /// </summary>
        private static void AddFKIfNotExists(ICollection<ForeignKey> foreignKeys, ForeignKey newForeignKey)
        {
            bool exists = false;
            foreach (ForeignKey foreignKey in foreignKeys)
            {
                if (foreignKey.ReferencedTable.Name == newForeignKey.ReferencedTable.Name && foreignKey.ReferencedTable.Owner == newForeignKey.ReferencedTable.Owner
                    && foreignKey.ReferencedFields.Count == newForeignKey.ReferencedFields.Count && foreignKey.Fields.Count == newForeignKey.Fields.Count)
                {
                    bool allExist = true;
                    for (int i = 0; i < foreignKey.ReferencedFields.Count; i++)
                    {
                        if (foreignKey.ReferencedFields[i].Name != newForeignKey.ReferencedFields[i].Name || foreignKey.Fields[i].Name != newForeignKey.Fields[i].Name)
                        {
                            allExist = false;
                            break;
                        }
                    }
                    if (allExist)
                    {
                        exists = true;
                        break;
                    }
                }
            }
            if (!exists)
            {
                foreignKeys.Add(newForeignKey);
            }
        }
    }
}
