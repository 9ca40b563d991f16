/*
 * Applies a list of recorded table-selection events to the table mappings of a data comparison and
 * returns a warning for each event that could not be applied. ReplayUserActions builds a lookup
 * from each table mapping's fully qualified name to the mapping. It then hands every event, by its
 * action, to a private handler that finds its target through that lookup and edits the mapping in
 * place. Handlers share a second dictionary of tables that were switched off because a column, key
 * or where-clause event on them failed, and SelectAll reads it so those tables stay off. Owner
 * events rebuild the lookup and table events patch it, and the events are applied strictly in list
 * order so each one sees the changes made before it.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLDataCompare.Engine
{
    
    /// <summary>
    /// An object for retrieving warnings as to why user actions were not applied to comparison sessions
    /// </summary>
    public struct UserActionWarning
    {
        /// <summary>
        /// Text returned by Message; every instance created in this file carries one of the fixed
        /// sentences written in the handlers below.
        /// </summary>
        readonly string m_Message;
        /// <summary>
        /// The event that failed, kept whole so a caller can tell which table, column or key it
        /// named.
        /// </summary>
        readonly ZalriLio.SQLDataCompare.Engine.SelectTableEvent m_UserAction;

        /// <summary>
        /// Internal, so warnings are only created inside this assembly; a default-constructed
        /// instance has a null Message.
        /// </summary>
        internal UserActionWarning(ZalriLio.SQLDataCompare.Engine.SelectTableEvent userAction, string message)
        {
            m_Message = message;
            m_UserAction = userAction;
        }
        
        /// <summary>
        /// The reason why the action was not successful
        /// </summary>
        public string Message { get { return m_Message; } }
        
        /// <summary>
        /// The action that was not successful
        /// </summary>
        public ZalriLio.SQLDataCompare.Engine.SelectTableEvent UserAction { get { return m_UserAction; } }
    }

    /// <summary>
    /// Functions for applying user actions to SqlDataCompare comparison sessions
    /// </summary>
    public static class DataCompareUserActions
    {
        /// <summary>
        /// Replays a list of SelectTableActions on a given set of mappings.  
        /// </summary>
        /// <param name="selectTableActions">The list of user actions to be applied.  These could usually be retrieved in the IComparisonSession.UserActionPerformed callback.</param>
        /// <param name="schemaMappings">The schema mappings to be modified.  This could be obtained from the IComparisonSession.SchemaMappings property.</param>
        /// <param name="ds1">The comparison session's first data source</param>
        /// <param name="ds2">The comparison session's second data source</param>
        public static List<UserActionWarning> ReplayUserActions(IList<ZalriLio.SQLDataCompare.Engine.SelectTableEvent> selectTableActions, ZalriLio.Shared.SQL.IDataSource ds1, ZalriLio.Shared.SQL.IDataSource ds2, ref SchemaMappings schemaMappings)
        {
            // Held in a local so SelectAll and DeselectAll can walk every table mapping and
            // MapTables and UnmapTables can join and split them; the owner handlers go through
            // schemaMappings instead.
            var tms = schemaMappings.TableMappings;
            
            // Gets one warning per event that could not be applied. A failed event never stops the
            // replay, so the list can hold several warnings, and it is empty when every event
            // succeeded.
            var userActionWarnings = new List<UserActionWarning>();

            // Tables switched off because a column, key or where-clause event on them failed,
            // keyed by the table name that event used. SelectAll re-applies the exclusion after
            // including everything; DeselectAll, SelectItem and DeselectItem neither read nor
            // clear it.
            var fqn2Exclude = new Dictionary<string, TableMapping>();
            // Lookup from each table mapping's fully qualified name to the mapping; every handler
            // resolves the names carried by events through it.
            var fqn2Mapping = GetFqn2Mapping(tms);

            // True when either side is a backup source; the three custom-key events below are then
            // skipped without adding any warning.
            var mappingOneBackup = ds1 is ZalriLio.DalbeBex.Engine.BackupDatabaseSource || ds2 is ZalriLio.DalbeBex.Engine.BackupDatabaseSource;

            // Later events can depend on earlier ones: for example, a MapColumn that names a
            // joined table only finds it once a preceding MapTables has added the joined mapping
            // under that name.
            foreach (var ste in selectTableActions)
            {
                // An action with no case here is ignored, producing neither a change nor a
                // warning.
                switch (ste.action)
                {
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectItem:
                        SelectItem(ste, fqn2Mapping, userActionWarnings);
                        break;
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectItem:
                        DeselectItem(ste, fqn2Mapping, userActionWarnings);
                        break;
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectAll:
                        // Switches on every table first, then the loop below switches off the
                        // tables recorded in fqn2Exclude. Example: with tables A and B and an
                        // earlier failed UseKey on B, A ends up included and B does not.
                        foreach (var tableMapping in tms)
                        {
                            tableMapping.Include = true;
                        }
                        foreach (var tableMapping in fqn2Exclude.Values)
                        {
                            tableMapping.Include = false;
                        }
                        break;
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectAll:
                        // fqn2Exclude is left as it is, so a later SelectAll still keeps those
                        // tables off.
                        foreach (var tableMapping in tms)
                        {
                            tableMapping.Include = false;
                        }
                        break;
                    case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectColumn :
                        SelectColumn(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectColumn:
                        DeselectColumn(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UseKey:
                        UseKey(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UseCustomKey:
                        // Skipped with no warning when either source is a backup.
                        if (!mappingOneBackup)
                            UseCustomKey(ste, fqn2Mapping, fqn2Exclude, userActionWarnings, ds1, ds2);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SelectColumnAsKey:
                        if (!mappingOneBackup)
                            SelectColumnAsKey(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectColumnAsKey:
                        if (!mappingOneBackup)
                            DeselectColumnAsKey(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SetLeftWhereClause:
                        SetLeftWhereClause(ste, fqn2Mapping, fqn2Exclude, userActionWarnings, ds1, ds2);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.SetRightWhereClause:
                        SetRightWhereClause(ste, fqn2Mapping, fqn2Exclude, userActionWarnings, ds1, ds2);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapTables:
                        MapTables(ste, tms, fqn2Mapping, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapTables:
                        UnmapTables(ste, tms, fqn2Mapping, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapColumn:
                        MapColumn(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                     case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapColumns:
                        UnmapColumn(ste, fqn2Mapping, fqn2Exclude, userActionWarnings);
                        break;
                      case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.MapOwners:
                        // Owner events rebuild the lookup, so the returned dictionary replaces the
                        // local one; fqn2Exclude is not rebuilt and keeps the mapping objects it
                        // already holds.
                        fqn2Mapping = MapOwners(ste, schemaMappings, fqn2Mapping, userActionWarnings);
                        break;
                      case ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.UnmapOwners:
                        fqn2Mapping = UnmapOwner(ste, schemaMappings, fqn2Mapping, userActionWarnings);
                        break;
                }
            }
            return userActionWarnings;
        }

        /// <summary>
        /// Calls Split on the owner mapping whose first-side owner has the fully qualified name
        /// given in the event data, then rebuilds the table lookup. Returns the rebuilt lookup, or
        /// the lookup passed in, plus a warning, when no owner matched.
        /// </summary>
        static Dictionary<string, TableMapping> UnmapOwner(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, SchemaMappings sms, Dictionary<string, TableMapping> fqn2Mapping, ICollection<UserActionWarning> userActionWarnings)
        {
            // The as cast yields null when the data is not a string, and then only an owner
            // mapping whose first-side name is null could match.
            var ownerName = ste.data as string;
            ZalriLio.DalbeBex.Engine.Mapping<ZalriLio.DalbeBex.Engine.IOwner> owner = null;
            // Enumerating the schema mappings yields owner mappings; only the first-side owner is
            // compared, and the first match wins.
            foreach (var om in sms)
            {
                if (om.Obj1 != null && om.Obj1.FullyQualifiedName == ownerName)
                {
                    owner = om;
                    break;
                }
            }
            
            if (owner != null)
            {
                sms.Split(owner);
                // Rebuilt from sms.TableMappings after the split so later events resolve table
                // names against the mappings as they stand now.
                fqn2Mapping = GetFqn2Mapping(sms.TableMappings);
            }
            else 
            {
                // Nothing is changed in this case; the caller keeps its current lookup.
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to unmap owner. Owner does not exist."));                
            }
            return fqn2Mapping;
        }

        /// <summary>
        /// Joins the first-side owner named by pair.Owner1 with the second-side owner named by
        /// pair.Owner2, calls Sort on the schema mappings and rebuilds the table lookup. Returns
        /// the rebuilt lookup, or the one passed in with a warning when either owner is not found.
        /// </summary>
        static Dictionary<string, TableMapping> MapOwners(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, SchemaMappings sms, Dictionary<string, TableMapping> fqn2Mapping, ICollection<UserActionWarning> userActionWarnings)
        {
            // A hard cast: event data of another type throws instead of producing a warning.
            var pair = (ZalriLio.SQLDataCompare.Engine.OwnerPairReference)ste.data;
            ZalriLio.DalbeBex.Engine.Mapping<ZalriLio.DalbeBex.Engine.IOwner> owner1 = null;
            ZalriLio.DalbeBex.Engine.Mapping<ZalriLio.DalbeBex.Engine.IOwner> owner2 = null;
            
            // One pass looks for both owners, which may sit in different mappings or in the same
            // one, and the loop stops as soon as both have been found.
            foreach (var om in sms)
            {
                if (om.Obj1 != null && om.Obj1.FullyQualifiedName == pair.Owner1)
                {
                    owner1 = om;
                }
                if (om.Obj2 != null && om.Obj2.FullyQualifiedName == pair.Owner2)
                {
                    owner2 = om;
                }
                if (owner1 != null && owner2 != null)
                    break;
            }
            
            if (owner1 != null && owner2 != null)
            {
                // Join receives the owner objects themselves, the first side of owner1 and the
                // second side of owner2, not the mappings that hold them.
                sms.Join(owner1.Obj1, owner2.Obj2);
                sms.Sort();
                // Rebuilt after the join and sort so later events find table mappings by their
                // current names.
                fqn2Mapping = GetFqn2Mapping(sms.TableMappings);
            }
            else
            {
                 userActionWarnings.Add(new UserActionWarning(ste, "Unable to map owners. Owners do not exist."));
            }
            return fqn2Mapping;
        }

        /// <summary>
        /// Builds the name-to-mapping lookup, keyed by UserActionUtilities.GetTableMappingFQN.
        /// Dictionary.Add throws ArgumentException if two mappings give the same name, so names
        /// must be unique across the set.
        /// </summary>
        private static Dictionary<string, TableMapping> GetFqn2Mapping(TableMappings tms)
        {
            var fqn2Mapping = new Dictionary<string, TableMapping>();

            foreach (var tableMapping in tms)
            {
                fqn2Mapping.Add(UserActionUtilities.GetTableMappingFQN(tableMapping), tableMapping);
            }
            return fqn2Mapping;
        }

        /// <summary>
        /// Undoes a column pairing by calling Split on the field mapping whose name matches the
        /// event. A column that is found but has only one side, or is not found at all, switches
        /// the table off, records it in fqn2Exclude and adds a warning; an unknown table only adds
        /// a warning.
        /// </summary>
        static void UnmapColumn(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            // Hard cast; ColumnName is compared with GetFieldMappingFQN of each field mapping, so
            // the event must use that same naming.
            var colRef = (ColumnReference) ste.data;

            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(colRef.TableName, out tableMapping))
            {
                FieldMapping fieldMappingToDelete = null;
                foreach (var fm in tableMapping.FieldMappings)
                {
                    if (UserActionUtilities.GetFieldMappingFQN(fm) == colRef.ColumnName)
                    {
                        fieldMappingToDelete = fm;
                        break;
                    }
                }
                
                if (fieldMappingToDelete != null)
                {
                    // Only a mapping with both sides present pairs two columns, so only that one
                    // can be split.
                    if (fieldMappingToDelete.Obj1 != null && fieldMappingToDelete.Obj2 != null)
                    {
                        tableMapping.FieldMappings.Split(fieldMappingToDelete);
                        // Called after the field mappings change so the table's status reflects
                        // the split.
                        tableMapping.RefreshMappingStatus();
                    }
                    else
                    {
                        // A column event that cannot be applied switches the whole table off and
                        // records it, so a later SelectAll keeps it off; the ContainsKey check
                        // stops Add from throwing when the table is already recorded.
                        tableMapping.Include = false;
                        if (!fqn2Exclude.ContainsKey(colRef.TableName))
                            fqn2Exclude.Add(colRef.TableName, tableMapping);
                        userActionWarnings.Add(new UserActionWarning(ste, "Unable to unmap column of table mapping. Column has not been mapped."));
                    }
                }
                else
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(colRef.TableName))
                        fqn2Exclude.Add(colRef.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to unmap column of table mapping. Column does not exist."));
                }
            }
            else
            {
                // An unknown table name only warns: there is no mapping to switch off or record.
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to unmap column of table mapping. Table mapping does not exist."));
            }    
        }

        /// <summary>
        /// Pairs a first-side-only column with a second-side-only column in one table mapping. The
        /// table is found by Col1's table name alone; Col2's table name is not read. If either
        /// column is missing, or is not one-sided on the expected side, the table is excluded and
        /// recorded with a warning.
        /// </summary>
        static void MapColumn(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            var colPair = (ZalriLio.SQLDataCompare.Engine.ColumnPairReference)ste.data;
            
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(colPair.Col1.TableName, out tableMapping))
            {
                var c1 = colPair.Col1;
                var c2 = colPair.Col2;
                FieldMapping fm1 = null;
                FieldMapping fm2 = null;
                // One pass looks for both columns by name and stops once both are found.
                foreach (var fm in tableMapping.FieldMappings)
                {                        
                    if (UserActionUtilities.GetFieldMappingFQN(fm) == c1.ColumnName)
                    {
                        fm1 = fm;
                    }
                    if (UserActionUtilities.GetFieldMappingFQN(fm) == c2.ColumnName)
                    {
                        fm2 = fm;
                    }
                    if (fm1 != null && fm2 != null)
                    {
                        break;
                    }
                }

                if (fm1 != null && fm2 != null)
                {
                    //if column one is from db 1, column two is from db 2 and both are currently unmapped mappings
                    if( fm1.Obj1 != null && fm2.Obj2 != null && fm1.Obj2 == null && fm2.Obj1 == null)
                    {
                        // Example: fm1 holding (colA, none) and fm2 holding (none, colB) pass the
                        // check, and Join receives colA and colB; if fm1 already had a second
                        // side, the check fails and the table is excluded instead.
                        tableMapping.FieldMappings.Join(fm1.Obj1, fm2.Obj2);
                        tableMapping.FieldMappings.Sort();
                        tableMapping.RefreshMappingStatus();
                    }
                    else
                    {
                        tableMapping.Include = false;
                        if (!fqn2Exclude.ContainsKey(colPair.Col1.TableName))
                            fqn2Exclude.Add(colPair.Col1.TableName, tableMapping);
                        userActionWarnings.Add(new UserActionWarning(ste, "Unable to map columns of table mapping. Columns have not been unmapped."));
                    }
                }
                else
                {
                    // Reached when either column name matches no field mapping of the table.
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(colPair.Col1.TableName))
                        fqn2Exclude.Add(colPair.Col1.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to map columns of table mapping. Columns do not exist."));
                }
                
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to map columns of table mapping. Table mapping does not exist."));
            }

        }

        /// <summary>
        /// Splits a table mapping that has both sides, then updates the lookup: the joined name is
        /// removed and each one-sided mapping is added under its own name, fetched back with
        /// FromOne and FromTwo. A one-sided or unknown table gets the same warning in both cases
        /// and changes nothing.
        /// </summary>
        static void UnmapTables(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, ZalriLio.DalbeBex.Engine.Mappings<TableMapping, ZalriLio.DalbeBex.Engine.ViewTableSuperClass, EngineDataCompareOptions> tms, IDictionary<string, TableMapping> fqn2Mapping, ICollection<UserActionWarning> userActionWarnings)
        {            
            TableMapping tableMapping;
            var tableName = (string)ste.data;
            if (fqn2Mapping.TryGetValue(tableName, out tableMapping))
            {
                if (tableMapping.Obj1 != null && tableMapping.Obj2 != null)
                {
                    tms.Split(tableMapping);
                    fqn2Mapping.Remove(tableName);
                    // The one-sided mappings are found by the fully qualified names of the two
                    // objects the joined mapping held.
                    var unmappedOne = tms.FromOne(tableMapping.Obj1.FullyQualifiedName);
                    var unmappedTwo = tms.FromTwo(tableMapping.Obj2.FullyQualifiedName);
                    // Dictionary.Add throws if a mapping with either name is already in the
                    // lookup.
                    fqn2Mapping.Add(UserActionUtilities.GetTableMappingFQN(unmappedOne ), unmappedOne);
                    fqn2Mapping.Add(UserActionUtilities.GetTableMappingFQN(unmappedTwo), unmappedTwo);
                }
                else
                {
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to unmap tables. The tables don't exist or have not been mapped."));
                }
                
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to unmap tables. The tables don't exist or have not been mapped."));
            }
            
        }

        /// <summary>
        /// Joins a table that exists only on the first side with one that exists only on the
        /// second. Both names must be in the lookup and the side check below must hold; otherwise
        /// the same warning is added and nothing changes.
        /// </summary>
        static void MapTables(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, ZalriLio.DalbeBex.Engine.Mappings<TableMapping, ZalriLio.DalbeBex.Engine.ViewTableSuperClass, EngineDataCompareOptions> tms, IDictionary<string, TableMapping> fqn2Mapping, ICollection<UserActionWarning> userActionWarnings)
        {
            var tablePair = (ZalriLio.SQLDataCompare.Engine.TablePairReference)ste.data;
            TableMapping tableMapping1, tableMapping2;
            if (fqn2Mapping.TryGetValue(tablePair.Table1, out tableMapping1) && fqn2Mapping.TryGetValue(tablePair.Table2, out tableMapping2))
            {
                //if table one is from db 1, table two is from db 2 and both are currently unmapped mappings
                if ( tableMapping1.Obj1 != null && tableMapping2.Obj2 != null && tableMapping1.Obj2 == null && tableMapping2.Obj1 == null)
                {
                    // Example: "t1" holding (A, none) and "t2" holding (none, B) become one
                    // mapping holding A and B; both old names leave the lookup, so later events
                    // must use the joined mapping's own name.
                    var joinedTable = tms.Join(tableMapping1.Obj1, tableMapping2.Obj2);
                    fqn2Mapping.Remove(tablePair.Table1);
                    fqn2Mapping.Remove(tablePair.Table2);
                    fqn2Mapping.Add(UserActionUtilities.GetTableMappingFQN(joinedTable), joinedTable);
                }
                else
                {
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to map tables. The tables don't exist or have not been unmapped."));
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to map tables. The tables don't exist or have not been unmapped."));
            }
        }

        /// <summary>
        /// Sets the second side's where clause. An unknown table only adds a warning; ds1 is not
        /// read.
        /// </summary>
        static void SetRightWhereClause(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings, ZalriLio.Shared.SQL.IDataSource ds1, ZalriLio.Shared.SQL.IDataSource ds2)
        {
            var wcRef = (ZalriLio.SQLDataCompare.Engine.WhereClauseReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(wcRef.TableName, out tableMapping))
            {
                // The test is for a live source rather than for a backup, so any source type other
                // than LiveDatabaseSource is refused and the table is excluded and recorded with a
                // warning.
                if (ds2 is ZalriLio.DalbeBex.Engine.LiveDatabaseSource)
                {
                    tableMapping.Where.Clause2 = wcRef.WhereClause;
                }
                else
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(wcRef.TableName))
                        fqn2Exclude.Add(wcRef.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to use where clause for table mapping. Where clauses cannot be used when comparing a backup."));
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to set right where clause for comparison of table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Works like SetRightWhereClause for the first side: it checks ds1, writes Clause1, and
        /// does not read ds2.
        /// </summary>
        static void SetLeftWhereClause(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings, ZalriLio.Shared.SQL.IDataSource ds1, ZalriLio.Shared.SQL.IDataSource ds2)
        {
            var wcRef = (ZalriLio.SQLDataCompare.Engine.WhereClauseReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(wcRef.TableName, out tableMapping))
            {
                if (ds1 is ZalriLio.DalbeBex.Engine.LiveDatabaseSource)
                {
                    tableMapping.Where.Clause1 = wcRef.WhereClause;    
                }
                else
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(wcRef.TableName))
                        fqn2Exclude.Add(wcRef.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to use where clause for table mapping. Where clauses cannot be used when comparing a backup."));
                }
                
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to set left where clause for comparison of table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Removes a column from the table's MatchingMappings. A name that matches no field mapping
        /// excludes the table with a warning. Unlike SelectColumnAsKey, this runs even when the
        /// table is already in fqn2Exclude.
        /// </summary>
        static void DeselectColumnAsKey(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string,TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            var colRef = (ColumnReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(colRef.TableName, out tableMapping))
            {
                FieldMapping fieldMappingToRemove = null;
                foreach (var fm in tableMapping.FieldMappings)
                {
                    if (UserActionUtilities.GetFieldMappingFQN(fm) == colRef.ColumnName)
                    {
                        fieldMappingToRemove = fm;
                        break;
                    }
                }

                if (fieldMappingToRemove == null)
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(colRef.TableName))
                        fqn2Exclude.Add(colRef.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to remove column from custom comparison of table mapping. Column does not exist."));
                }
                else
                {
                    tableMapping.MatchingMappings.Remove(fieldMappingToRemove);
                    tableMapping.RefreshMappingStatus();
                }

                
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to remove column from custom comparison of table mapping. Table mapping does not exist."));
            }

        }

        /// <summary>
        /// Adds the named column to the table's MatchingMappings and refreshes its status. A column
        /// name that matches no field mapping excludes the table with a warning.
        /// </summary>
        static void SelectColumnAsKey(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            var colRef = (ColumnReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(colRef.TableName, out tableMapping))
            {
                // Once a table is recorded as excluded, later key-column selections for it are
                // dropped with no change and no warning.
                if (!fqn2Exclude.ContainsKey(colRef.TableName))
                {
                    FieldMapping fieldMappingToAdd = null;
                    foreach (var fm in tableMapping.FieldMappings)
                    {
                        if (UserActionUtilities.GetFieldMappingFQN(fm) == colRef.ColumnName)
                        {
                            fieldMappingToAdd = fm;
                            break;
                        }
                    }

                    if (fieldMappingToAdd == null)
                    {
                        tableMapping.Include = false;
                        if (!fqn2Exclude.ContainsKey(colRef.TableName))
                            fqn2Exclude.Add(colRef.TableName, tableMapping);
                        userActionWarnings.Add(new UserActionWarning(ste, "Unable to use column for custom comparison of table mapping. Column does not exist."));
                    }
                    else
                    {
                        tableMapping.MatchingMappings.Add(fieldMappingToAdd);
                        tableMapping.RefreshMappingStatus();
                    }
                    
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to use column for custom comparison of table mapping. Table mapping does not exist."));
            }

        }

        /// <summary>
        /// Empties MatchingMappings so that SelectColumnAsKey and DeselectColumnAsKey events that
        /// follow start from an empty set. With a backup on either side, the table is excluded and
        /// recorded with a warning instead.
        /// </summary>
        static void UseCustomKey(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings, ZalriLio.Shared.SQL.IDataSource ds1, ZalriLio.Shared.SQL.IDataSource ds2)
        {
            TableMapping tableMapping;
            var tableName = (string)ste.data;
            if (fqn2Mapping.TryGetValue(tableName, out tableMapping))
            {
                if (ds1 is ZalriLio.DalbeBex.Engine.BackupDatabaseSource || ds2 is ZalriLio.DalbeBex.Engine.BackupDatabaseSource)
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(tableName))
                        fqn2Exclude.Add(tableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to use custom comparison key for table mapping. Custom comparison keys cannot be used when comparing a backup."));
                }
                else
                {
                    tableMapping.MatchingMappings.Clear();
                    tableMapping.RefreshMappingStatus();
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to use custom comparison key for table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Makes the table match rows on the index mapping whose GetKeyFQN equals the event's
        /// IndexName. The first match is used and its status refreshed; if no index matches, the
        /// table is excluded with a warning.
        /// </summary>
        static void UseKey(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            var keyReference = (ZalriLio.SQLDataCompare.Engine.KeyReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(keyReference.TableName, out tableMapping))
            {
                bool foundIndex = false;
                foreach (var indexMapping in tableMapping.IndexMappings)
                {
                    if (UserActionUtilities.GetKeyFQN(indexMapping) == keyReference.IndexName)
                    {
                        tableMapping.UseIndexForMapping(indexMapping);
                        tableMapping.RefreshMappingStatus();
                        foundIndex = true;
                        break;
                    }
                }

                if (!foundIndex)
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(keyReference.TableName))
                        fqn2Exclude.Add(keyReference.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to use index for table mapping. Index mapping does not exist."));
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to use index for table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Turns off comparison of one column by clearing its field mapping's Include; the table's
        /// own Include is not touched. A missing column instead switches off the whole table and
        /// records it.
        /// </summary>
        static void DeselectColumn(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            var colRef = (ColumnReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(colRef.TableName, out tableMapping))
            {
                bool foundField = false;
                foreach (var fieldMapping in tableMapping.FieldMappings)
                {
                    if (UserActionUtilities.GetFieldMappingFQN(fieldMapping) == colRef.ColumnName)
                    {
                        fieldMapping.Include = false;
                        foundField = true;
                        break;
                    }
                }

                if (!foundField)
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(colRef.TableName))
                        fqn2Exclude.Add(colRef.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to deselect column of table mapping. Column does not exist."));
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to deselect column of table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Turns comparison of one column back on; RefreshMappingStatus is not called here or in
        /// DeselectColumn.
        /// </summary>
        static void SelectColumn(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, IDictionary<string, TableMapping> fqn2Exclude, ICollection<UserActionWarning> userActionWarnings)
        {
            var colRef = (ColumnReference)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(colRef.TableName, out tableMapping))
            {
                bool foundField = false;
                foreach (var fieldMapping in tableMapping.FieldMappings)
                {
                    if (UserActionUtilities.GetFieldMappingFQN(fieldMapping) == colRef.ColumnName)
                    {
                        fieldMapping.Include = true;
                        foundField = true;
                        break;
                    }
                }

                if (!foundField)
                {
                    tableMapping.Include = false;
                    if (!fqn2Exclude.ContainsKey(colRef.TableName))
                        fqn2Exclude.Add(colRef.TableName, tableMapping);
                    userActionWarnings.Add(new UserActionWarning(ste, "Unable to select column of table mapping. Column does not exist."));
                }
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to select column of table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Switches off one table by name. It does not touch fqn2Exclude, so a later SelectAll can
        /// turn this table back on.
        /// </summary>
        static void DeselectItem(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, ICollection<UserActionWarning> userActionWarnings)
        {
            var fqn = (string)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(fqn, out tableMapping))
            {
                tableMapping.Include = false;
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to deselect comparison of table mapping. Table mapping does not exist."));
            }
        }

        /// <summary>
        /// Switches on one table by name even if a failed event recorded it in fqn2Exclude; only
        /// SelectAll reads that record.
        /// </summary>
        static void SelectItem(ZalriLio.SQLDataCompare.Engine.SelectTableEvent ste, IDictionary<string, TableMapping> fqn2Mapping, ICollection<UserActionWarning> userActionWarnings)
        {
            var fqn = (string)ste.data;
            TableMapping tableMapping;
            if (fqn2Mapping.TryGetValue(fqn, out tableMapping))
            {
                tableMapping.Include = true;
            }
            else
            {
                userActionWarnings.Add(new UserActionWarning(ste, "Unable to select comparison of table mapping. Table mapping does not exist"));
            }
        }


}
}
