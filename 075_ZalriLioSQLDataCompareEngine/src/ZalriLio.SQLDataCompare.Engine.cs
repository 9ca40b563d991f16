/*
 * Defines the comparer, value types and flag enums the data-compare engine uses to record user
 * choices about projects, tables, columns, keys and options. SelectTableEvent pairs a
 * SelectTableEventAction with a data object whose runtime type depends on the action: a plain
 * string, or one of the ColumnReference, ColumnPairReference, KeyReference, TablePairReference,
 * WhereClauseReference or OwnerPairReference structs. The event writes and reads that pair through
 * an ISerializeFormatter. The reference structs are built from mapping objects through
 * UserActionUtilities when an event is created, and are refilled field by field from stored
 * strings when one is read back. The comparer, event and reference types are marked
 * EditorBrowsable Never, which hides them from IntelliSense but leaves them public.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Sorts Project instances by their LastCompared time, most recent first.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ProjectComparer : System.Collections.Generic.IComparer<ZalriLio.SQLDataCompare.Engine.Project>
    {
        /// <summary>
        /// Negating DateTime.Compare reverses ascending order, so a project compared later sorts
        /// ahead of one compared earlier. Equal times still give zero, so their relative order is
        /// left to the sort algorithm.
        /// </summary>
        public int Compare(ZalriLio.SQLDataCompare.Engine.Project x, ZalriLio.SQLDataCompare.Engine.Project y)
        {
            return -System.DateTime.Compare(x.LastCompared, y.LastCompared);
        }
    }
    
    /// <summary>
    /// Pair of table names used as the payload of a MapTables event. Both strings are null in a
    /// default instance.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct TablePairReference
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Table1;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Table2;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public TablePairReference(string one, string two)
        {
            Table1 = one;
            Table2 = two;
        }
    }
    
    /// <summary>
    /// Pair of owner names used as the payload of a MapOwners event.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct OwnerPairReference
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Owner1;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Owner2;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public OwnerPairReference(string one, string two)
        {
            Owner1 = one;
            Owner2 = two;
        }
    }
    
    /// <summary>
    /// Pair of column references used as the payload of a MapColumn event.
    /// SelectTableEvent.Deserialize fills the nested fields in place, for example Col1.TableName,
    /// which works because the struct is held in a local variable.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct ColumnPairReference
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ZalriLio.SQLDataCompare.Engine.ColumnReference Col1;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ZalriLio.SQLDataCompare.Engine.ColumnReference Col2;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ColumnPairReference(ZalriLio.SQLDataCompare.Engine.ColumnReference one, ZalriLio.SQLDataCompare.Engine.ColumnReference two)
        {
            Col1 = one;
            Col2 = two;
        }
    }
    
    /// <summary>
    /// One column identified by its table name and column name. It is the payload for select,
    /// deselect, key-selection and unmap actions on a single column.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct ColumnReference
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string TableName;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string ColumnName;
        
        /// <summary>
        /// Takes both names from the mapping objects through UserActionUtilities. Deserialize does
        /// not call this constructor; it writes the two string fields directly from stored text.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ColumnReference(ZalriLio.SQLDataCompare.Engine.TableMapping tm, ZalriLio.SQLDataCompare.Engine.FieldMapping fm)
        {
            TableName = ZalriLio.SQLDataCompare.Engine.UserActionUtilities.GetTableMappingFQN(tm);
            ColumnName = ZalriLio.SQLDataCompare.Engine.UserActionUtilities.GetFieldMappingFQN(fm);
        }
    }
    
    /// <summary>
    /// Table name plus index name, used as the payload of a UseKey event.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct KeyReference
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string TableName;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string IndexName;
        
        /// <summary>
        /// Takes the table name from the table mapping and the index name from the index mapping,
        /// both through UserActionUtilities.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public KeyReference(ZalriLio.SQLDataCompare.Engine.TableMapping tm, ZalriLio.SQLDataCompare.Engine.IndexMapping im)
        {
            TableName = ZalriLio.SQLDataCompare.Engine.UserActionUtilities.GetTableMappingFQN(tm);
            IndexName = ZalriLio.SQLDataCompare.Engine.UserActionUtilities.GetKeyFQN(im);
        }
    }
    
    /// <summary>
    /// Table name plus the text of a filter clause, used by both SetLeftWhereClause and
    /// SetRightWhereClause events. The action, not this struct, records which side the clause
    /// applies to.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct WhereClauseReference
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string TableName;
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string WhereClause;
        
        /// <summary>
        /// Only the table name goes through UserActionUtilities; the clause string is stored
        /// exactly as passed.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public WhereClauseReference(ZalriLio.SQLDataCompare.Engine.TableMapping tm, string clause)
        {
            TableName = ZalriLio.SQLDataCompare.Engine.UserActionUtilities.GetTableMappingFQN(tm);
            WhereClause = clause;
        }
    }
    
    /// <summary>
    /// One recorded user action together with its payload. The action decides which concrete type
    /// data must hold. Serialize and Deserialize use the same switch to write and read that
    /// payload.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct SelectTableEvent : ZalriLio.Legacy.Serialization.IZalriLioSerializable
    {
        /// <summary>
        /// Persisted by enum name, so renaming a SelectTableEventAction member stops older stored
        /// events from parsing back. Changing a member's number does not affect that stored form.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ZalriLio.SQLDataCompare.Engine.SelectTableEventAction action;
        /// <summary>
        /// A string for item-level actions, one of the reference structs for column, key, table,
        /// clause and owner actions, and unused for actions with no case below. The structs are
        /// boxed here.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public object data;
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public SelectTableEvent(ZalriLio.SQLDataCompare.Engine.SelectTableEventAction action, object data)
        {
            this.action = action;
            this.data = data;
        }
        /// <summary>
        /// Accepts only version 1 data. For any other version it returns false and leaves action
        /// and data as they were.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Deserialize(int nVersionId, ZalriLio.Legacy.Serialization.ISerializeFormatter obj)
        {
            // result becomes true as soon as the version matches, before the action text is
            // parsed. A conversion failure therefore surfaces as an exception, not as a false
            // return.
            bool result = false;
            if (nVersionId == 1)
            {
                string actionText = obj.ReadString("action");
                result = true;
                // GetConverter is given the current action only to pick the converter for the enum
                // type. The converter then parses the stored name, for example "MapTables" becomes
                // SelectTableEventAction.MapTables.
                action = (ZalriLio.SQLDataCompare.Engine.SelectTableEventAction)System.ComponentModel.TypeDescriptor.GetConverter(action).ConvertFrom(actionText);
                switch (action)
                {
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectItem:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectItem:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UseCustomKey:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapTables:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapOwners:
                        // Item-level actions carry only one string, stored under the "val" key
                        // that Serialize writes.
                        data = obj.ReadString("val");
                        break;
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectColumn:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectColumn:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectColumnAsKey:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectColumnAsKey:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapColumns:
                    {
                        // Keys and read order match the ColumnReference branch of Serialize:
                        // ColumnName first, then TableName.
                        ZalriLio.SQLDataCompare.Engine.ColumnReference column = new ZalriLio.SQLDataCompare.Engine.ColumnReference();
                        column.ColumnName = obj.ReadString("ColumnName");
                        column.TableName = obj.ReadString("TableName");
                        data = column;
                        break;
                    }
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapColumn:
                    {
                        // Four strings rebuild both halves of the pair. Table1 and Column1 fill
                        // Col1, and Table2 and Column2 fill Col2.
                        ZalriLio.SQLDataCompare.Engine.ColumnPairReference columnPair = new ZalriLio.SQLDataCompare.Engine.ColumnPairReference();
                        columnPair.Col1.TableName = obj.ReadString("Table1");
                        columnPair.Col1.ColumnName = obj.ReadString("Column1");
                        columnPair.Col2.TableName = obj.ReadString("Table2");
                        columnPair.Col2.ColumnName = obj.ReadString("Column2");
                        data = columnPair;
                        break;
                    }
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UseKey:
                    {
                        // Reads IndexName and then TableName, the same keys and order Serialize
                        // uses for UseKey.
                        ZalriLio.SQLDataCompare.Engine.KeyReference key = new ZalriLio.SQLDataCompare.Engine.KeyReference();
                        key.IndexName = obj.ReadString("IndexName");
                        key.TableName = obj.ReadString("TableName");
                        data = key;
                        break;
                    }
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapTables:
                    {
                        ZalriLio.SQLDataCompare.Engine.TablePairReference tablePair = new ZalriLio.SQLDataCompare.Engine.TablePairReference();
                        tablePair.Table1 = obj.ReadString("Table1");
                        tablePair.Table2 = obj.ReadString("Table2");
                        data = tablePair;
                        break;
                    }
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SetLeftWhereClause:
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SetRightWhereClause:
                    {
                        ZalriLio.SQLDataCompare.Engine.WhereClauseReference whereClause = new ZalriLio.SQLDataCompare.Engine.WhereClauseReference();
                        whereClause.TableName = obj.ReadString("TableName");
                        // The clause text is read from the "IndexName" key because that is the key
                        // Serialize writes it under. Changing one side without the other loses the
                        // clause.
                        whereClause.WhereClause = obj.ReadString("IndexName");
                        data = whereClause;
                        break;
                    }
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapOwners:
                    {
                        ZalriLio.SQLDataCompare.Engine.OwnerPairReference ownerPair = new ZalriLio.SQLDataCompare.Engine.OwnerPairReference();
                        ownerPair.Owner1 = obj.ReadString("Owner1");
                        ownerPair.Owner2 = obj.ReadString("Owner2");
                        data = ownerPair;
                        break;
                    }
                }
            }
            // None, SelectAll and DeselectAll have no case above. For those actions only the
            // action is restored, and data keeps whatever value it had before.
            return result;
        }
        /// <summary>
        /// Always writes the action name first, then a payload chosen by the same grouping of
        /// actions that Deserialize uses. Actions with no case write nothing more.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Serialize(ZalriLio.Legacy.Serialization.ISerializeFormatter obj)
        {
            // Stored as the enum name, not its number, which is what the type converter in
            // Deserialize parses back.
            obj.Write("action", action.ToString());
            switch (action)
            {
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectItem:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectItem:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UseCustomKey:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapTables:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapOwners:
                    // The "as" cast yields null when data is not a string, so a null value is
                    // written under "val" instead of an exception being thrown.
                    obj.Write("val", data as string);
                    break;
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectColumn:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectColumn:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectColumnAsKey:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectColumnAsKey:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapColumns:
                {
                    // Unboxing requires data to hold exactly this struct. Any other boxed type
                    // throws InvalidCastException, and a null data throws NullReferenceException.
                    // The same holds for every struct case below.
                    ZalriLio.SQLDataCompare.Engine.ColumnReference column = (ZalriLio.SQLDataCompare.Engine.ColumnReference)data;
                    obj.Write("ColumnName", column.ColumnName);
                    obj.Write("TableName", column.TableName);
                    break;
                }
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapColumn:
                {
                    ZalriLio.SQLDataCompare.Engine.ColumnPairReference columnPair = (ZalriLio.SQLDataCompare.Engine.ColumnPairReference)data;
                    obj.Write("Table1", columnPair.Col1.TableName);
                    obj.Write("Column1", columnPair.Col1.ColumnName);
                    obj.Write("Table2", columnPair.Col2.TableName);
                    obj.Write("Column2", columnPair.Col2.ColumnName);
                    break;
                }
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapTables:
                {
                    ZalriLio.SQLDataCompare.Engine.TablePairReference tablePair = (ZalriLio.SQLDataCompare.Engine.TablePairReference)data;
                    obj.Write("Table1", tablePair.Table1);
                    obj.Write("Table2", tablePair.Table2);
                    break;
                }
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UseKey:
                {
                    ZalriLio.SQLDataCompare.Engine.KeyReference key = (ZalriLio.SQLDataCompare.Engine.KeyReference)data;
                    obj.Write("IndexName", key.IndexName);
                    obj.Write("TableName", key.TableName);
                    break;
                }
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SetLeftWhereClause:
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SetRightWhereClause:
                {
                    ZalriLio.SQLDataCompare.Engine.WhereClauseReference whereClause = (ZalriLio.SQLDataCompare.Engine.WhereClauseReference)data;
                    obj.Write("TableName", whereClause.TableName);
                    // The clause goes under the "IndexName" key, which is the key Deserialize
                    // reads it back from.
                    obj.Write("IndexName", whereClause.WhereClause);
                    break;
                }
                case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapOwners:
                {
                    ZalriLio.SQLDataCompare.Engine.OwnerPairReference ownerPair = (ZalriLio.SQLDataCompare.Engine.OwnerPairReference)data;
                    obj.Write("Owner1", ownerPair.Owner1);
                    obj.Write("Owner2", ownerPair.Owner2);
                    break;
                }
            }
        }
        /// <summary>
        /// Matches the only version number Deserialize accepts.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int Version
        {
            get { return 1; }
        }
    }
    /// <summary>
    /// Bit flags for how row values are compared; values can be combined with bitwise OR.
    /// </summary>
    [System.Flags]
    public enum ComparisonOptions
    {
        /// <summary>
        /// Default and None are both zero, so the default comparison turns on no option bits.
        /// </summary>
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_DEFAULT", "TEXT_DEFAULT")]
        Default = 0,
        None = 0,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_SPACES", "TEXT_SPACES")]
        TrimTrailingSpaces = 1,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_BINARY", "TEXT_BINARY")]
        ForceBinaryCollation = 2,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_CHECKSUM", "TEXT_CHECKSUM")]
        UseChecksumComparison = 4,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_COMPRESSION", "TEXT_COMPRESSION")]
        CompressTemporaryFiles = 8,
    }
    /// <summary>
    /// Bit flags for how tables and columns are matched between the two sides.
    /// </summary>
    [System.Flags]
    public enum MappingOptions
    {
        /// <summary>
        /// 83 is 64 + 16 + 2 + 1, so Default turns on IncludeIdentities, IncludeTimestamps,
        /// IgnoreSpaces and IgnoreCase. It leaves IgnoreUnderscores, MissingFrom2AsInclude,
        /// IncludeIndexedViews and the three flags below off.
        /// </summary>
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_DEFAULT", "TEXT_DEFAULT")]
        Default = 83,
        None = 0,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_IGNORE_CASE", "TEXT_IGNORE_CASE")]
        IgnoreCase = 1,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_IGNORE_SPACES", "TEXT_IGNORE_SPACES")]
        IgnoreSpaces = 2,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_IGNORE_UNDERSCORES", "TEXT_IGNORE_UNDERSCORES")]
        IgnoreUnderscores = 4,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_MISSING_FROM_TWO", "TEXT_MISSING_FROM_TWO")]
        MissingFrom2AsInclude = 8,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_TIMES", "TEXT_TIMES")]
        IncludeTimestamps = 16,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_VIEWS", "TEXT_VIEWS")]
        IncludeIndexedViews = 32,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_IDENTITY", "TEXT_IDENTITY")]
        IncludeIdentities = 64,
        // The command line's mapping flags (074): tables mapped to views, tables mapped by name
        // alone when there is no second database, object names compared case-sensitively.
        TablesToViews = 128,
        AutomapOnName = 256,
        CaseSensitiveObjectName = 512,
    }
    /// <summary>
    /// Action kinds stored in SelectTableEvent. Each member's name, not its number, is what gets
    /// persisted.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum SelectTableEventAction
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        None = 0,
        /// <summary>
        /// SelectAll, like None and DeselectAll, has no payload case in SelectTableEvent, so its
        /// data is neither written nor read.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        SelectAll = 1,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        SelectItem = 2,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        DeselectAll = 3,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        DeselectItem = 4,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        SelectColumn = 5,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        DeselectColumn = 6,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        UseKey = 7,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        UseCustomKey = 8,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        SelectColumnAsKey = 9,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        DeselectColumnAsKey = 10,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        SetLeftWhereClause = 11,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        SetRightWhereClause = 12,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        MapTables = 13,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        UnmapTables = 14,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        MapColumn = 15,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        UnmapColumns = 16,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        MapOwners = 17,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        UnmapOwners = 18,
    }
    /// <summary>
    /// Bit flags for which kinds of record comparison result are included.
    /// </summary>
    [System.Flags]
    public enum SessionSettings
    {
        IncludeIdenticalRecords = 1,
        IncludeDifferentRecords = 2,
        IncludeRecordsInOne = 4,
        IncludeRecordsInTwo = 8,
        /// <summary>
        /// 15 is 1 + 2 + 4 + 8, so Default includes all four record kinds: identical, different,
        /// only in one and only in two.
        /// </summary>
        Default = 15,
    }
    /// <summary>
    /// Bit flags for the generated SQL script.
    /// </summary>
    [System.Flags]
    public enum SqlOptions
    {
        /// <summary>
        /// 410 is 256 + 128 + 16 + 8 + 2, so Default turns on ReseedIdentity, OutputComments,
        /// UseTransactions, OutputCommentHeader and DisableKeys. It leaves DisableTriggers,
        /// DropConstraintsAndIndexes, TransportCLRBinary and DDLTriggerDisable off.
        /// </summary>
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_DEFAULT", "TEXT_DEFAULT")]
        Default = 410,
        None = 0,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_TRIGGERS", "TEXT_TRIGGERS")]
        DisableTriggers = 1,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_FOREIGN", "TEXT_FOREIGN")]
        DisableKeys = 2,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_KEYS", "TEXT_KEYS")]
        DropConstraintsAndIndexes = 4,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_COMMENTS", "TEXT_COMMENTS")]
        OutputCommentHeader = 8,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_TRANS", "TEXT_TRANS")]
        UseTransactions = 16,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_TRANSPORT_CLR_BINARY", "TEXT_TRANSPORT_CLR_BINARY")]
        TransportCLRBinary = 32,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_DDL_TRIGGER_DISABLE", "TEXT_DDL_TRIGGER_DISABLE")]
        DDLTriggerDisable = 64,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_SQL_COMMENTS", "TEXT_SQL_COMMENTS")]
        OutputComments = 128,
        [ZalriLio.SQLDataCompare.Engine.OptionDescription("NAME_RESEED_IDENTITY", "TEXT_RESEED_IDENTITY")]
        ReseedIdentity = 256,
    }
}
