using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model;
using Index = ZalriLio.DalbeBex.Engine.Index;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Used to determine the table to table mappings.
	/// </summary>
	public class TableMapping : Mapping<ViewTableSuperClass>
	{
		/// <summary>
		/// Mapping status between tables.
		/// </summary>
		private TableMappingStatus m_Status;
		/// <summary>
		/// Collection of mappings between fields.
		/// </summary>
		private readonly FieldMappings m_FieldMappings;
		/// <summary>
		/// Collection of fields to match rows on. Usually same as Index Mapping.
		/// Duplicated in other classes as to maintain order of fields.
		/// </summary>
		private readonly FieldMappings m_MatchingMappings;
		/// <summary>
		/// Collection of mappings between indexes.
		/// </summary>
		private readonly IndexMappings m_IndexMappings;
		/// <summary>
		/// The index mapping actually chosen to use for matching rows between tables.
		/// </summary>
		private IndexMapping m_IndexMapping;
		/// <summary>
		/// where clause to compare
		/// </summary>
		private WhereClause m_Where = new WhereClause();
		private readonly DalbeBex.Engine.Messages m_Messages = new DalbeBex.Engine.Messages();

		/// <summary>
		/// Creates a new TableMapping between Objects Obj1 and Obj2, and with the status of status 
		/// </summary>
		/// <param name="obj1">Object 1</param>
		/// <param name="obj2">Object 2</param>
		/// <param name="status">Status</param>
		public TableMapping(ViewTableSuperClass obj1, ViewTableSuperClass obj2, TableMappingStatus status)
			: base(obj1, obj2)
		{
			m_IndexMappings = new IndexMappings(this);
			m_FieldMappings = new FieldMappings(this);
			m_MatchingMappings = new FieldMappings(this);
			m_Status = status;
		}

		/// <summary>
		/// Copy constructor used by Clone. It chains to the public constructor, then replaces the
		/// field and matching collections with copies owned by the new mapping, so edits to a clone
		/// never reach the source.
		/// </summary>
		private TableMapping(ViewTableSuperClass obj1, ViewTableSuperClass obj2, TableMappingStatus status, bool include, FieldMappings fieldMappings, IndexMapping indexMapping, IndexMappings indexMappings, FieldMappings matchingMappings, DalbeBex.Engine.Messages messages, WhereClause whereClause)
			: this(obj1, obj2, status)
		{
			Include = include;
			m_FieldMappings = new FieldMappings(this, fieldMappings);
			if (indexMapping != null)
			{
				m_IndexMapping = indexMapping.Clone() as IndexMapping;
			}
			m_IndexMappings = new IndexMappings(indexMappings);
			// Matching mappings are rebuilt in their source order. The order of matching fields is
			// kept apart from the field mappings for this reason.
			m_MatchingMappings = new FieldMappings(this, matchingMappings, true);

			m_Messages = new DalbeBex.Engine.Messages();
			foreach (var message in messages)
			{
				m_Messages.Add(message);
			}

			if (whereClause != null)
			{
				m_Where = new WhereClause(whereClause);
			}
		}

		/// <summary>
		/// messages on this table
		/// </summary>
		public new DalbeBex.Engine.Messages Messages
		{
			get { return m_Messages; }
		}

		/// <summary>
		/// Gets the collection of field mappings
		/// </summary>
		public FieldMappings FieldMappings
		{
			get { return m_FieldMappings; }
		}
        
        /// <summary>
        /// Determines if the mapping is to be included in the comparison
        /// </summary>
        public bool Include
        {
            // A table that cannot be compared always reads as excluded, whatever the user asked
            // for. UserWantsToInclude gives the stored choice.
            get { return (Status != TableMappingStatus.UnableToCompare && base.Include); }
            set
            {
                base.Include = value;
            }
        }
		public bool UserWantsToInclude
		{
			get { return base.Include; }
		}

		/// <summary>
		/// Recomputes status only when both sides exist. One-sided mappings keep whatever status
		/// they already have.
		/// </summary>
		public void RefreshMappingStatus()
		{
			if (Obj1 != null && Obj2 != null)
			{
				// Success needs both a comparison key and at least one mapped field. Otherwise the
				// table cannot be compared.
				if (MatchingMappings.Count > 0 && FieldMappings.Count > 0)
				{
					//The only way we can get to TableMappingStatus.Success is 
					//  to make a mapping match using an index
					Include = true;
					m_Status = TableMappingStatus.Success;

					//Match is success if all fields are the same called 'success'
					//   i.e. they are the same types, sizes etc.
					foreach (FieldMapping fm in FieldMappings)
					{
						// A single field that differs in type or size, or that is excluded, lowers
						// the table to PartialSuccess.
						if (fm.Status != FieldMappingStatus.Success || !fm.Include)
						{
							m_Status = TableMappingStatus.PartialSuccess;
							break;
						}
					}
				}
				else 
				{
					m_Status = TableMappingStatus.UnableToCompare;
				}
			}
		}

		/// <summary>
		/// Rebuilds the matching key from the given index mapping. An excluded mapping leaves the
		/// current key and status untouched and returns false.
		/// </summary>
		public bool UseIndexForMapping(IndexMapping mapping)
		{
			Log("UseIndexForMapping " + mapping);
			if (mapping == null)
			{
				throw new ArgumentException("Argument must not be null", "mapping");
			}
			if (mapping.Include)
			{
				m_MatchingMappings.Clear();

				// With one side missing, every field of the present index becomes a key field
				// mapped to null on the other side.
				if (mapping.Obj2 == null) {
					foreach (var mapping1 in DoSqlPackagerMapping(mapping.Obj1.Fields)) {
						m_MatchingMappings.Add(mapping1);
					}
				} else if (mapping.Obj1 == null) {
					foreach (var mapping1 in DoSqlSourceControlMapping(mapping.Obj2.Fields)) {
						m_MatchingMappings.Add(mapping1);
					}
				} else {
					// Zip pairs index fields by position, not by name, and stops at the shorter
					// index. Included (non-key) columns are then dropped.
					foreach (var fieldMapping in mapping.Obj1.Fields.Zip(mapping.Obj2.Fields, CreateFieldMapping).Where(m => IsKeyColumn(mapping, m))) {
						m_MatchingMappings.Add(fieldMapping);
					}
				}

				m_Status = TableMappingStatus.Success;
				m_IndexMapping = mapping;
			}
			return mapping.Include;
		}

		private IEnumerable<FieldMapping> DoSqlSourceControlMapping(IEnumerable<IndexField> indexFields) {
			return indexFields.Select(
					field => new FieldMapping(null, field, FieldMappingStatus.Success) {Include = true});
		}

		private IEnumerable<FieldMapping> DoSqlPackagerMapping(IEnumerable<IndexField> indexFields) {
			return indexFields.Select(
					field => new FieldMapping(field, null, FieldMappingStatus.Success) {Include = true});
		}

		/// <summary>
		/// Looks up the field by name in the first index, so both indexes are assumed to list key
		/// columns in the same order.
		/// </summary>
		private static bool IsKeyColumn(IndexMapping mapping, FieldMapping fieldMapping)
		{
			var index1 = mapping.Obj1;

			var indexFieldName1 = fieldMapping.Obj1.Name;
			var indexField1 = index1.Fields[indexFieldName1];

            if (index1.Columnstore)
            {
                //all fields in a column store index are key columns
                return true;
            }
            return !indexField1.Included;
		}

		private FieldMapping CreateFieldMapping(IndexField field1, IndexField field2)
		{
			return new FieldMapping(field1, field2, FieldMappingStatus.Success);
		}

		/// <summary>
		/// Defines which index in Index1 and Index2 are mapped to each other for table comparison - has all the individual fields that are used to make a mapping in m_MatchingMappings.
		/// </summary>
		public FieldMappings MatchingMappings
		{
			get { return m_MatchingMappings; }
		}

		/// <summary>
		/// Gets all possible index mappings
		/// </summary>
		public IndexMappings IndexMappings
		{
			get { return m_IndexMappings; }
		}

		/// <summary>
		/// Gets the current index mapping
		/// </summary>
		public IndexMapping IndexMapping
		{
			get { return m_IndexMapping; }
			internal set { m_IndexMapping = value; }
		}

		/// <summary>
		/// gets or sets the where clause for comparison
		/// </summary>
		public WhereClause Where
		{
			get { return m_Where; }
			set { m_Where = value; }
		}

		/// <summary>
		/// Gets the mapping Status
		/// </summary>
		public TableMappingStatus Status
		{
			get { return m_Status; }
			internal set { m_Status = value; }
		}

		/// <summary>
		/// Returns true if the current field is being used for index matching
		/// </summary>
		/// <param name="fieldName">The name of the field to check</param>
		/// <param name="inTwo">If inTwo==true, treats it as obj2 else obj1</param>
		/// <returns>True if the field is being used to map objects</returns>
		public bool IsMatching(String fieldName, bool inTwo)
		{
			if (inTwo)
			{
				return (m_MatchingMappings.FromTwo(fieldName) != null);
			}
			return (m_MatchingMappings.FromOne(fieldName) != null);
		}

		/// <summary>
		/// Order matters here. Broken matching mappings are cleared before the index mappings are
		/// rebuilt, and a default key is picked only when nothing usable is left.
		/// </summary>
		internal void SetupIndexMappings()
		{
			Log("SetupIndexMappings");
			var currentMatch = m_IndexMapping;
			m_IndexMappings.Clear();

			if (currentMatch != null)
			{
				// Keeps a user-chosen key only while every one of its fields still maps to the
				// same field on the other side.
				ClearMatchingMappingsIfBroken();
			}

			Log("creating index mappings");
			m_IndexMappings.CreateMappings(Obj1 == null ? null : Obj1.Indexes, Obj2 == null ? null : Obj2.Indexes);

			IndexMapping keyToUse = null;
			if (m_MatchingMappings.Count == 0)
			{
				keyToUse = GetDefaultComparisonKey(currentMatch);
			}
			if (keyToUse != null)
			{
				UseIndexForMapping(keyToUse);
			}

			var table1 = Obj1 as Table;
			var table2 = Obj2 as Table;

			// Graph tables with no usable index fall back to their graph id column. This needs
			// both sides to be the same kind, node or edge.
			if (m_MatchingMappings.Count == 0 && (table1 != null) && (table1.IsNode || table1.IsEdge) && (table2 != null) && (table2.IsNode || table2.IsEdge) && table1.IsEdge == table2.IsEdge)
			{
				m_MatchingMappings.Add(CreateFieldMapping(CreateIndexFieldFromGraphIdComputedColumn(table1), CreateIndexFieldFromGraphIdComputedColumn(table2)));
			}

			// Only a two-sided table without a key becomes UnableToCompare and is excluded.
			// One-sided tables keep their status.
			if (m_MatchingMappings.Count == 0 && Obj1 != null && Obj2 != null)
			{
				Log("matching mappings empty; unable to find a comparison key");
				m_Status = TableMappingStatus.UnableToCompare;
				Include = false;
			}
		}

		private IndexField CreateIndexFieldFromGraphIdComputedColumn(Table table)
		{
			// Single throws unless the table has exactly one graph id column.
			return new IndexField(table.Fields.Single(field => field.GraphType == ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.GraphType.GraphId));
		}

		/// <summary>
		/// Picks a key in priority order. A mapped primary key always overrides the still-valid
		/// current match. Without one, the first included unique, unfiltered or clustered
		/// columnstore index wins, and that also replaces the current match.
		/// </summary>
		public IndexMapping GetDefaultComparisonKey(IndexMapping currentMatch = null)
		{
			IndexMapping keyToUse = null;
			Log("we have some matching mappings");
			if (currentMatch != null)
			{
				Log("checking current match to see if it's still valid");
				var newMatch = currentMatch.Obj1 == null
					? m_IndexMappings.FromTwo(currentMatch.Obj2.Name)
					: m_IndexMappings.FromOne(currentMatch.Obj1.Name);
				if (newMatch != null && newMatch.Obj2 == currentMatch.Obj2)
				{
					keyToUse = currentMatch;
				}
			}
			if (m_IndexMappings.PrimaryKey != null)
			{
				Log("using pk");
				keyToUse = m_IndexMappings.PrimaryKey;
			}
			else
			{
				Log("primary key not set on indexmappings");
				foreach (IndexMapping mapping in m_IndexMappings)
				{
					if ((mapping.Obj1 == null ? IsSuitableForComparison(mapping.Obj2) : IsSuitableForComparison(mapping.Obj1) && (mapping.Obj2 == null || IsSuitableForComparison(mapping.Obj2))) && mapping.Include)
					{
						keyToUse = mapping;
						break;
					}
				}
			}
			return keyToUse;
		}

		private void ClearMatchingMappingsIfBroken()
		{
			Log("currentmatch is null");
			var broken = false;
			foreach (FieldMapping matchingFieldMapping in m_MatchingMappings)
			{
				var fieldMapping = matchingFieldMapping.Obj1 == null
					? FieldMappings.FromTwo(matchingFieldMapping.Obj2.FullyQualifiedName)
					: FieldMappings.FromOne(matchingFieldMapping.Obj1.FullyQualifiedName);
				if (fieldMapping == null || (matchingFieldMapping.Obj1 == null ? fieldMapping.Obj1 != null : fieldMapping.Obj2 != matchingFieldMapping.Obj2))
				{
					broken = true;
					break;
				}
			}
			if (broken)
			{
				Log("matching mappings are 'broken', clearing");
				m_MatchingMappings.Clear();
			}
		}

		private void Log(string message)
		{
			// Uses the second object's name when the first side is missing.
			string fullMessage = "TableMapping/" + (Obj1 ?? Obj2).Name + ": " + message;
			DCEngineLogger.Engine.LogDebug(fullMessage);
		}

		/// <summary>
		/// A filtered unique index does not cover every row, so it cannot identify all rows.
		/// </summary>
		private bool IsSuitableForComparison(RelationalIndex relationalIndex)
		{
			return IsNonFilteredUniqueIndex(relationalIndex) || IsClusteredColumnStoreIndex(relationalIndex);
		}

        private bool IsClusteredColumnStoreIndex(RelationalIndex relationalIndex)
        {
            return relationalIndex != null && relationalIndex.Clustered && relationalIndex.Columnstore;
        }

		private static bool IsNonFilteredUniqueIndex(RelationalIndex relationalIndex)
		{
			if (relationalIndex != null)
			{
				if (relationalIndex.Unique || relationalIndex.UniqueConstraint)
				{
					return String.IsNullOrEmpty(relationalIndex.Filter);
				}
			}
			return false;
		}

		public override Mapping<ViewTableSuperClass> Clone()
		{
            return new TableMapping(Obj1, Obj2, m_Status, UserWantsToInclude, m_FieldMappings, m_IndexMapping, m_IndexMappings, m_MatchingMappings, m_Messages, m_Where);
		}
	}
}
