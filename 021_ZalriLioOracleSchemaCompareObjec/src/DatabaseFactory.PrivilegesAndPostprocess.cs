/*
 * Turns rows read from the Oracle catalog into object-model entries (schedules, transformations,
 * sequences, database links, synonyms and privileges), then reworks the collected objects once
 * population is done. Most Populate methods take the current row of a reader they do not own and
 * add one object to a factory collection, to `Database` or to `m_Privileges`.
 * `PopulateTransformations` runs its own script and groups consecutive rows into rules.
 * `Postprocess` expects every collection to be filled. It removes queue-table implementation
 * objects, optionally builds dependencies, attaches overflow storage, turns NOT NULL check
 * constraints into column properties and prunes indexes that back constraints.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using ZalriLio.Shared.SQL;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed  partial class DatabaseFactory : Cancellable
    {
        /// <summary>
        /// Builds one Schedule from the current row. Start and end dates become `TO_DATE` literal
        /// text rather than date values, with each component written unpadded, so month 3 appears
        /// as 3, not 03.
        /// </summary>
        private void PopulateSchedule(IDataReader reader, IScriptExecutor executor)
        {
            var schedule = new Schedule((string) reader["OWNER"],(string) reader["SCHEDULE_NAME"], Database)
            {
                Comments = reader["COMMENTS"] as string,
                RepeatInterval = StringUtils.EscapeSingleQuotes(reader["REPEAT_INTERVAL"] as string)
            };

            // A null START_DATE arrives as DBNull, not as a C# null, so the test is against DBNull
            // before the cast to DateTime.
            var startDate = reader["START_DATE"];
            if (!(startDate is DBNull))
            {
                var time = (DateTime) startDate;
                schedule.StartDate = string.Format("TO_DATE('{0}-{1}-{2} {3}:{4}:{5}', 'yyyy-mm-dd hh24:mi:ss')",
                    time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
            }
            else
            {
                // A schedule may lack a start date only when it has a repeat interval; with
                // neither, the row is rejected. The check runs before `IgnoreObject`, so even a
                // schedule that would be ignored can throw here.
                if (schedule.RepeatInterval == null)
                {
                    throw new InvalidOperationException("Oracle Schedule objects must have a non-null Repeat Intervals or Start Date.");
                }
                schedule.StartDate = null;
            }

            var endDate = reader["END_DATE"];
            if (!(endDate is DBNull))
            {
                var time = (DateTime) endDate;
                schedule.EndDate = string.Format("TO_DATE('{0}-{1}-{2} {3}:{4}:{5}', 'yyyy-mm-dd hh24:mi:ss')",
                    time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
            }
            else
            {
                schedule.EndDate = null;
            }

            // Ignore rules are matched on the schedule name only, after the object has been fully
            // built.
            if (!IgnoreObject(schedule.Name))
            {
                m_Schedules.Add(schedule);
            }
        }

        /// <summary>
        /// Reads the transformations script and folds its rows into one Transformation per owner
        /// and name. Rows of one rule must be adjacent, because a change of owner or name closes
        /// the current rule. A rule whose rows are split by another rule would be added twice.
        /// </summary>
        private void PopulateTransformations(IScriptExecutor executor)
        {
            try
            {
                using (var reader = executor.ExecuteScript(ScriptType.Transformations, CheckCancel))
                {
                    // Owner and name of the rule being filled; both start null, so the first row
                    // always opens a new rule.
                    string owner = null;
                    string name = null;
                    Transformation rule = null;

                    while (reader.Read())
                    {
                        var ruleOwner = (string) reader["OWNER"];
                        var ruleName = (string) reader["NAME"];

                        //Every transformation rule has a number of entries in the cursor, so each time
                        //  the rule owner & rule name change, we need to create a new transformation object
                        if (owner != ruleOwner || name != ruleName)
                        {
                            //We've already seen at least one transformation, so add the last one to the
                            //  database. Since the last addition is never done in the loop, it is possible
                            //  that we never enter the loop - thus the null check below.
                            if (rule != null)
                            {
                                Database.Transformations.Add(rule);
                            }

                            // FROM_TYPE and TO_TYPE are taken from the first row of each group
                            // only.
                            rule = new Transformation(ruleOwner, ruleName, Database)
                            {
                                FromTypeName = (string) reader["FROM_TYPE"],
                                ToTypeName = (string) reader["TO_TYPE"]
                            };

                            owner = ruleOwner;
                            name = ruleName;

                            // Cancellation is checked once per new rule, not once per row.
                            CheckCancel();
                        }

                        // A row with a null attribute transformation still opens its rule but adds
                        // no entry, so a rule can end up with an empty Transformations collection.
                        var attributeTransformation = reader["ATTRIBUTE_TRANSFORMATION"] as string;
                        if (attributeTransformation != null)
                        {
                            // Entries are keyed by the numeric ATTRIBUTE column, converted with
                            // `Convert.ToInt32`.
                            rule.Transformations.Add(Convert.ToInt32(reader["ATTRIBUTE"]), attributeTransformation);
                        }
                    }
                    // The last rule is added after the loop, since the loop only adds a rule when
                    // the next one begins; an empty reader adds nothing.
                    if (rule != null)
                    {
                        Database.Transformations.Add(rule);
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and rethrown unchanged, so the caller still sees the
                // original exception.
                ZalriLio.Shared.Utils.Utils.Log.Error("Failed to populate transformations", ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a Sequence from the current row. It skips sequences whose names mark them as
        /// generated, and on 12c and later sends identity sequences to their column instead of the
        /// sequence list. The flag columns compare the raw value with "Y", so DBNull or any other
        /// value gives false.
        /// </summary>
        private void PopulateSequence(IDataReader reader, IScriptExecutor executor)
        {
            var name = (string) reader["SEQUENCE_NAME"];

            // Materialized view logs have auto-generated sequences prefixed by "MDRS_"
            if (name.StartsWith("MDRS_"))
            {
                // These sequences are skipped before any other column is read.
                return;
            }
            var sequence = new Sequence((string) reader["OWNER"], name, Database)
                               {
                                   MinValue = Convert.ToDecimal(reader["MIN_VALUE"]),
                                   MaxValue = Convert.ToDecimal(reader["MAX_VALUE"]),
                                   Cycle = reader["CYCLE_FLAG"].Equals("Y"),
                                   Order = reader["ORDER_FLAG"].Equals("Y"),
                                   CacheSize = Convert.ToDecimal(reader["CACHE_SIZE"]),
                                   LastNumber = Convert.ToDecimal(reader["LAST_NUMBER"]),
                                   Keep = reader["KEEP_VALUE"].Equals("Y"),
                                   Session = reader["SESSION_FLAG"].Equals("Y"),
                                   IncrementBy = Convert.ToDecimal(reader["INCREMENT_BY"]),
                               };

            // Identity columns have auto-generated sequences prefixed by "ISEQ$$_"
            if (executor.DatabaseVersion >= ZalriLio.Oracle.Common.DatabaseVersion.TwelveC && sequence.Name.StartsWith("ISEQ$$"))
            {
                // Attach the sequence to the column that uses it, provided we haven't filtered the column out.
                var expression = $"\"{sequence.Schema}\".\"{sequence.Name}\".nextval";
                // The lookup key is the quoted identity default expression, e.g. schema HR and
                // sequence ISEQ$$_7 give "HR"."ISEQ$$_7".nextval. It must match the key text in
                // `m_IdentityExpressionToColumnLookup` exactly.
                if (m_IdentityExpressionToColumnLookup.TryGetValue(expression, out var column))
                {
                    column.IdentitySequence = sequence;
                }
                // Identity sequences never reach `m_Sequences`, even when no column matched.
                // Before 12c the name test is skipped, so sequences with this prefix are kept as
                // ordinary ones.
                return;
            }
            m_Sequences.Add(sequence);
        }

        /// <summary>
        /// Database links go straight into `Database.DatabaseLinks`, with no ignore filter, unlike
        /// schedules and sequences.
        /// </summary>
        private void PopulateDatabaseLink(IDataReader reader, IScriptExecutor executor)
        {
            var link = new DatabaseLink((string) reader["OWNER"], (string) reader["DB_LINK"], Database);

            Database.DatabaseLinks.Add(link);
        }

        private void PopulateSynonym(IDataReader reader, IScriptExecutor executor)
        {
            var owner = (string) reader["OWNER"];
            // PUBLIC synonyms are left to `PopulatePublicSynonyms`, so each synonym row lands in
            // only one of the two lists.
            if (!owner.Equals("PUBLIC", StringComparison.OrdinalIgnoreCase))
            {
                var synonym = new Synonym(owner, (string) reader["SYNONYM_NAME"], Database)
                {
                    TargetSchema = (string) reader["TABLE_OWNER"],
                    TargetName = (string) reader["TABLE_NAME"],
                    DatabaseLink = reader["DB_LINK"] as string,
                    Editionable = reader["EDITIONABLE"].Equals("Y")
                };

                m_Synonyms.Add(synonym);
            }
        }

        private void PopulatePublicSynonyms(IDataReader reader, IScriptExecutor executor)
        {
            // A public synonym is filed under the schema of its target (TABLE_OWNER), not under
            // PUBLIC, which also gives TargetSchema its value.
            var tableOwner = (string) reader["TABLE_OWNER"];

            var synonym = new PublicSynonym(tableOwner, (string) reader["SYNONYM_NAME"], Database)
            {
                TargetSchema = (string) reader["TABLE_OWNER"],
                TargetName = (string) reader["TABLE_NAME"],
                DatabaseLink = reader["DB_LINK"] as string,
                Editionable = reader["EDITIONABLE"].Equals("Y")
            };

            m_PublicSynonyms.Add(synonym);
        }

        private void PopulateObjectPrivilege(IDataReader reader, IScriptExecutor executor)
        {
            // `ObjectPrivilege.Factory` may yield several privileges for one row. `ToLookup`
            // groups them at once under the privilege container from `GetOrCreateObjPrivilege`,
            // creating containers as needed. Within each container, privileges that
            // `JoinerComparer` treats as equal are merged into one by `ObjectPrivilege.Merge`.
            // That inner grouping runs lazily, during the loops below.
            var keys = ObjectPrivilege.Factory(reader, m_Schemas, m_Options).ToLookup(
                privilege => m_Privileges.GetOrCreateObjPrivilege(privilege, Database),
                privilege => privilege)
                .Select(grouping => new
                {
                    grouping.Key,
                    Items = grouping
                        .GroupBy(privilege => (IObjectPrivilege) privilege, ObjectPrivilege.JoinerComparer.Comparer)
                        .Select(ObjectPrivilege.Merge)
                });

            foreach (var g in keys)
            {
                foreach (var privilege in g.Items)
                {
                    // Each merged privilege is offered to its container. `TryAddPrivilege` decides
                    // whether a duplicate is accepted.
                    g.Key.TryAddPrivilege(privilege);
                }
            }
        }

        private void PopulateSystemPrivilege(IDataReader reader, IScriptExecutor executor)
        {
            // System privileges that the options mark as not relevant are dropped before they
            // reach `m_Privileges`.
            var privilege = new SystemPrivilege(reader);
            if (!privilege.IsRelevant(m_Options))
            {
                return;
            }

            m_Privileges.TryAddPrivilege(privilege, Database);
        }

        private void PopulateRolePrivilege(IDataReader reader, IScriptExecutor executor)
        {
            // Role privileges have no relevance filter and are always offered to `m_Privileges`.
            m_Privileges.TryAddPrivilege(new RolePrivilege(reader), Database);
        }

        private void PopulateProgUnitPrivilege(IDataReader reader, IScriptExecutor executor)
        {
            m_Privileges.TryAddPrivilege(new ProgUnitPrivilege(reader), Database);
        }

        /// <summary>
        /// Runs once after all Populate methods. The order matters: queue-table objects go first so
        /// no dependencies are built for them. NOT NULL handling needs all check constraints
        /// loaded, and index pruning needs `m_Indexes` complete.
        /// </summary>
        private void Postprocess(IScriptExecutor executor)
        {
            RemoveAllQueueTableImplObjects();

            // The whole dependency block, grant dependencies and ignore rules included, is skipped
            // unless dependencies were requested.
            if (m_PopulateDependencies)
            {
                AddIlmDeps();
                AddMViewDeps();
                AddViewDeps();
                AddProcedureDeps();
                AddPackageDeps();
                AdditionalActionsRelatedToTable();
                AddQueueTableDeps();
                AddQueueDeps();
                AddTriggerDeps();

                // Grant dependencies come after object dependencies, and ignore rules run last
                // within the block.
                PrivilegeBase.AddObjExecuteGrantDeps(m_Deps, m_Privileges, m_Functions);
                PrivilegeBase.AddObjGrantDeps(m_Deps, m_Privileges, m_AllTables);
                PrivilegeBase.AddFuncIndexesGrantDeps(m_Deps, m_Privileges, m_Indexes, m_Functions);
                PrivilegeBase.AddProgUnitGrantDeps(m_Deps, m_Privileges);

                LaunchIgnoreRules();
            }
            
            // Each entry pairs an index-organized table (key) with its overflow heap table
            // (value). The IOT takes a new SegmentStorage built from the overflow table's storage.
            foreach (var de in m_OverflowTables)
            {
                var iotable = (IndexOrganizedStorage) de.Key.Storage;
                var overflowTable = de.Value;
                iotable.OverflowStorage = new SegmentStorage((ISegmentStorage) (SegmentStorage) overflowTable.Storage);

                if (iotable.PartitioningType != PartitioningType.None)
                {
                    // Partitions are paired by position: index partition i gets overflow partition
                    // i. This relies on both lists having the same count and order; a shorter
                    // overflow list makes the indexer throw.
                    var munTable = ((PartitionedIndexStorage) iotable.IndexStorage).Partitions;
                    var spareTable = ((PartitionedHeapTableStorage) overflowTable.Storage).Partitions;

                    for (var i = 0; i < munTable.Count; i++)
                    {
                        ((IOTPartition) munTable[i]).OverflowStorage = new SegmentStorage((ISegmentStorage) spareTable[i]);
                    }
                }
            }

            // First pass: single-column check constraints that test NOT NULL. A non-deferrable one
            // makes the column non-nullable. A system-named one becomes the column's
            // NotNullConstraint and leaves the table's check constraints, and leaving the loop
            // right after the removal stops enumeration of the changed collection.
            foreach (var t in m_AllTables)
            {
                foreach (var c in t.Columns.OfType<Column>())
                {
                    foreach (var cc in t.CheckConstraints)
                    {
                        if (cc.Columns.Count == 1 && cc.Columns[0] == c.Name && cc.IsNotNull)
                        {
                            if (!cc.Deferrable)
                            {
                                c.Nullable = false;
                            }
                            if (cc.SystemName)
                            {
                                c.NotNullConstraint = cc;
                                t.CheckConstraints.Remove(cc);
                                break;
                            }
                        }
                    }
                }
            }

            // Second pass: a non-nullable column takes the first user-named NOT NULL constraint on
            // it, which stays in CheckConstraints. A match here replaces one set by the first
            // pass.
            foreach (var t in m_AllTables)
            {
                foreach (var c in t.Columns.OfType<Column>())
                {
                    if (!c.Nullable)
                    {
                        foreach (var cc in t.CheckConstraints)
                        {
                            if (cc.Columns.Count == 1 && cc.Columns[0] == c.Name && !cc.SystemName && cc.IsNotNull)
                            {
                                c.NotNullConstraint = cc;
                                break;
                            }
                        }
                    }

                    // A column still non-nullable without a constraint gets a synthetic unnamed,
                    // enabled, validated one. For column ID the expression is "ID" IS NOT NULL. It
                    // is linked only to the column, never added to the table's CheckConstraints.
                    if (!c.Nullable && c.NotNullConstraint == null)
                    {
                        var cc = new CheckConstraint(t, "")
                                     {
                                         Expression = $"\"{c.Name}\" IS NOT NULL",
                                         Enabled = true,
                                         SystemName = true,
                                         Deferrable = false,
                                         Deferred = false,
                                         Validated = true,
                                         Rely = false
                                     };
                        cc.Columns.Add(c.Name);
                        c.NotNullConstraint = cc;
                    }
                }
            }

            // Decides the fate of each index backing an index constraint. If it still belongs to
            // the constraint and is listed, it is removed from the standalone list in the listed
            // cases; otherwise it becomes the constraint's dependency index. An index that no
            // longer qualifies is unlinked from the constraint.
            foreach (var t in m_AllTables)
            {
                foreach (var ic in t.IndexConstraints.OfType<IndexConstraint>())
                {
                    if (ic.Index != null)
                    {
                        var index = (Index) ic.Index;
                        if (ic.IsSubIndex(index) && m_Indexes.Contains(index))
                        {
                            if (StringUtils.QualifyName(index.Name).StartsWith("SYS_", StringComparison.OrdinalIgnoreCase) ||
                                IgnoreIndex(index) || t.TableOrganization == TableOrganization.Index ||
                                ((ic.Name == index.Name && index.ConstraintIndex) || index.Unusable))
                            {
                                m_Indexes.Remove(index);
                            }
                            else
                            {
                                SetDependencyIndex(ic, index);
                            }
                        }
                        else
                        {
                            ic.Index = null;
                        }
                    }
                }

                // Removes check constraints the database derives from PERIOD FOR definitions. The
                // dictionary keeps the first constraint per expression, because `ToDictionary`
                // would throw on duplicate expressions.
                if (t.PeriodFors.Any())
                {
                    var excludePeriodClosedCheckConstraints =
                        t.CheckConstraints.GroupBy(tc => tc.Expression, (_, b) => b.First()).ToDictionary(all => all.Expression, alm => alm);
                    foreach (var periodFor in t.PeriodFors)
                    {
                        var sb = new System.Text.StringBuilder();
                        // With Flags set the expected text is "S < E". Otherwise, with start S,
                        // end E and period name P, it is "(S < E) and (P > 0)". Only a constraint
                        // with exactly that expression is removed.
                        if (periodFor.Flags)
                        {
                            sb.Append(periodFor.PeriodStart);
                            sb.Append(" < ");
                            sb.Append(periodFor.PeriodEnd);
                        }
                        else
                        {
                            sb.Append($"({periodFor.PeriodStart} < {periodFor.PeriodEnd}) and ({periodFor.Name} > 0)");
                        }

                        var expressionToCheck = sb.ToString();
                        if (excludePeriodClosedCheckConstraints.TryGetValue(expressionToCheck, out var ccExcludePeriodClosed))
                        {
                            t.CheckConstraints.Remove(ccExcludePeriodClosed);
                        }
                    }
                }

                // Clustering dependencies are added here even when `m_PopulateDependencies` is
                // false.
                if (t.Clustering != null)
                {
                    foreach (var clusteringJoin in t.Clustering.ClusteringJoins)
                    {
                        if (clusteringJoin != null)
                        {
                            // always: create dependency ... to joined table
                            m_Deps.Add(new ObjectReference(t), new ObjectReference(ObjectType.Table, clusteringJoin.Owner2, clusteringJoin.TableName2));

                            // For a join to another schema's table, the table also depends on that
                            // schema's object privileges for the joined table name.
                            if (t.Schema != clusteringJoin.Owner2)
                            {
                                m_Deps.Add(new ObjectReference(t), new ObjectReference(ObjectType.UserObjectPrivileges, t.Schema, clusteringJoin.TableName2));        
                            }
                        }
                    }
                }
            }

            // For materialized views, every listed index backing a constraint is removed with no
            // further conditions. Ones no longer matching are unlinked.
            foreach (var mv in m_AllMaterializedViews)
            {
                foreach (var ic in mv.IndexConstraints.OfType<IndexConstraint>())
                {
                    if (ic.Index != null)
                    {
                        var index = (Index) ic.Index;
                        if (ic.IsSubIndex(index) && m_Indexes.Contains(index))
                        {
                            m_Indexes.Remove(index);
                        }
                        else
                        {
                            ic.Index = null;
                        }
                    }
                }
            }

            // The filter is copied with `ToArray` before removal so `m_Indexes` is not changed
            // while it is enumerated. Indexes whose parent is a queue table are dropped.
            foreach (var queueTableObj in m_Indexes.Where(x => Database.QueueTables.Contains(x.Parent.Schema, x.Parent.Name)).ToArray())
            {
                m_Indexes.Remove(queueTableObj);
            }
        }

        /// <summary>
        /// Removes objects that only implement queues. Queue tables leave the table list, and a
        /// multi-consumer queue table also loses its sequence, e.g. ORDERS_QT gives
        /// AQ$_ORDERS_QT_N. Then it drops AQ$-prefixed tables, views and indexes and some privilege
        /// entries.
        /// </summary>
        private void RemoveAllQueueTableImplObjects()
        {
            foreach (var party in m_QueueTables)
            {
                m_Tables.Remove(party.Schema, party.Name);

                if (party.MultipleConsumers)
                {
                    var seqName = "AQ$_" + party.Name + "_N";

                    m_Sequences.Remove(party.Schema, seqName);
                }
            }

            // One list of schema and name pairs is reused for tables, indexes and privileges.
            // Matches are collected first so no collection is changed while it is enumerated.
            List<Tuple<string, string>> indexesToRemove = new List<Tuple<string, string>>();

            //Tables named AQ$_...
            indexesToRemove.AddRange(m_Tables.Where(x => System.Text.RegularExpressions.Regex.Match(x.Name, "^AQ\\$_").Success).Select(y => new Tuple<string, string>(y.Schema, y.Name)));

            foreach (var tup in indexesToRemove)
            {
                var (Schema, Name) = tup;
                m_Tables.Remove(Schema, Name);
            }

            //Views named AQ$...
            var viewsToRemove = new List<Tuple<string, string>>();
            // Views use the pattern ^AQ\$ without the underscore, so any view name starting with
            // AQ$ is removed. Tables and indexes must start with AQ$_.
            viewsToRemove.AddRange(m_Views.Where(x => System.Text.RegularExpressions.Regex.Match(x.Name, "^AQ\\$").Success).Select(y => new Tuple<string, string>(y.Schema, y.Name)));

            foreach (var tup in viewsToRemove)
            {
                var (Schema, Name) = tup;
                m_Views.Remove(Schema, Name);
            }

            //Indexes named AQ$_...
            indexesToRemove.Clear();
            // The list is cleared between uses so table pairs are not applied to the index
            // collection.
            indexesToRemove.AddRange(m_Indexes.Where(x => System.Text.RegularExpressions.Regex.Match(x.Name, "^AQ\\$_").Success).Select(y => new Tuple<string, string>(y.Schema, y.Name)));

            foreach (var tup in indexesToRemove)
            {
                var (Schema, Name) = tup;
                m_Indexes.Remove(Schema, Name);
            }

            //Permissions of the queue table buffers and AQ$_UNFLUSHED_DEQUEUES
            indexesToRemove.Clear();
            // The buffer pattern is unanchored. It matches QT, any digits, any one character, then
            // _BUFFER anywhere in the name, e.g. AQ$_QT12X_BUFFER.
            indexesToRemove.AddRange(m_Privileges.ObjectPrivileges.Where(x => System.Text.RegularExpressions.Regex.Match(x.Name, "QT[0-9]*._BUFFER").Success).Select(y => new Tuple<string, string>(y.Schema, y.Name)));
            indexesToRemove.AddRange(m_Privileges.ObjectPrivileges.Where(x => x.Name == "AQ$_UNFLUSHED_DEQUEUES").Select(y => new Tuple<string, string>(y.Schema, y.Name)));
            foreach (var tup in indexesToRemove)
            {
                var (Schema, Name) = tup;
                m_Privileges.ObjectPrivileges.Remove(Schema, Name);
            }            
        }

        /// <summary>
        /// Each package body depends on the package spec with the same schema and name, and so do
        /// any object privileges recorded under the body's name. `FirstOrDefault` gives null when
        /// no spec was collected.
        /// </summary>
        private void AddPackageDeps()
        {
            foreach (var pb in m_PackageBodies)
            {
                var pack = m_Packages.FirstOrDefault(t => t.Schema == pb.Schema && t.Name == pb.Name);

                AddDependency(pb, pack);

                IUserObjectPrivileges objPrivs;
                if (m_Privileges.ObjectPrivileges.TryGetValue(pb.Schema, pb.Name, out objPrivs))
                    AddDependency(objPrivs, pack);
            }
        }
    }
}
