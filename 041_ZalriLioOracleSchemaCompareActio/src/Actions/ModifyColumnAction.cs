/*
 * Builds the Oracle script for column changes within one table, from a set of column differences
 * and optional per-column issues. GetSql emits statements in a fixed order: NULL backfills,
 * identity drops, NOT NULL deferrability rebuilds, one combined ALTER TABLE MODIFY for datatype,
 * collation, identity, default, nullability and encryption, then constraint-state and comment
 * statements, visibility changes and extra NOT NULL statements. The private helpers build single
 * clauses or statements. Warnings for datatype conversions, assumed identity options and lost
 * sequence positions go into ScriptInfo.Warnings while the script is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ModifyColumnAction : MultiDifferenceAction<ColumnDifference>
    {
        /// <summary>
        /// Holds the differences paired with their issues. The issues value may be null, and GetSql
        /// then writes no backfill UPDATE for that column.
        /// </summary>
        private readonly IEnumerable<KeyValuePair<ColumnDifference, DifferenceIssues>> m_Diffs;

        /// <summary>
        /// Only the keys reach the base class as Differences. The full pairs are kept so GetSql can
        /// read each column's insert value.
        /// </summary>
        internal ModifyColumnAction(ICollection<KeyValuePair<ColumnDifference, DifferenceIssues>> d, SyncScriptInformation scriptinfo)
            : base(d.Select(kvp => kvp.Key), scriptinfo)
        {
            m_Diffs = d;
        }

        public IEnumerable<ColumnDifference> ColumnDifferences => Differences;

        public override ActionType ActionType => ActionType.ModifyColumn;

        public override ISchemaObjectDifference TopLevelDifference => ColumnAction.GetParentDifference(Differences);

        /// <summary>
        /// Joins the parent's source and target fully qualified names with the target names of
        /// every column in the action, separated by spaces.
        /// </summary>
        internal override string ActionIdentifier => $"{Differences.GetFirstItemProperty<ColumnDifference, ISchemaObjectDifference>(d => d.GetParent()).ObjectInSource.FullyQualifiedName} {Differences.GetFirstItemProperty<ColumnDifference, ISchemaObjectDifference>(d => d.GetParent()).ObjectInTarget.FullyQualifiedName} {Differences.GetList(d => d.ObjectInTarget.FullyQualifiedName, ' ')}";

        internal override IList<string> GetSql()
        {
            var sb = new List<string>();

            var parent = Differences.GetFirstItemProperty<ColumnDifference, ISchemaObjectDifference>(d => d.GetParent());
            // Despite its name, this holds the parent object's name, qualified with its schema
            // unless ExcludeTargetSchemaName is set. Every statement built in GetSql uses it as
            // the ALTER TABLE or UPDATE target.
            var qualifiedColumnName = ScriptInfo.Options[Option.ExcludeTargetSchemaName] ? StringUtils.QualifyName(parent.ObjectInTarget.Name) : StringUtils.BuildFullyQualifiedName(parent.ObjectInTarget.Schema, parent.ObjectInTarget.Name);

            foreach (var diffIssues in m_Diffs)
            {
                // Columns with no issues, or whose issues give no insert value, get no backfill
                // statement.
                if (diffIssues.Value == null || !diffIssues.Value.HasInsertValue(out string insertValue)) continue;
                // Fills existing NULLs with the insert value. These UPDATEs come first in the
                // list, ahead of any MODIFY that GetSql appends afterwards.
                sb.Add($"UPDATE {qualifiedColumnName} SET {diffIssues.Key.ObjectInSource.FullyQualifiedName} = {insertValue} WHERE {diffIssues.Key.ObjectInSource.FullyQualifiedName} IS NULL");
            }

            foreach (ColumnDifference d in Differences)
            {
                // Only differing columns that have an identity sequence in the target and none in
                // the source lose their identity here.
                if (d.ComparisonStatus != ComparisonStatus.Different || d.ObjectInSource.IdentitySequence != null || d.ObjectInTarget.IdentitySequence == null) continue;
                sb.Add($"ALTER TABLE {qualifiedColumnName} MODIFY {d.ObjectInTarget.FullyQualifiedName} DROP IDENTITY;");
            }

            var res = new List<string>();
            foreach (var d in Differences)
            {
                // Deferrability rebuilds go straight into sb, so they come before the combined
                // MODIFY statement appended after this loop.
                HandleDeferrableOrDeferredDifferences(d, sb);
                // A null result means the column needs nothing in the combined MODIFY.
                string mod = GetModificationSql(d);
                if (mod != null)
                {
                    res.Add(mod);
                }

                DatatypeConversions.AddConversionWarnings(parent, d, ScriptInfo.Warnings);
            }

            // All non-null clauses share one statement, written as ALTER TABLE name MODIFY
            // followed by the clauses in a parenthesised list.
            if (res.Count > 0)
            {
                var t = new StringWriter();
                t.AppendFormat("ALTER TABLE {0} MODIFY ", qualifiedColumnName);
                t.AppendParensList(res);
                sb.Add(t.ToString());
            }

            // This keeps every column except the one case that GetModificationSql handles by
            // adding NOT NULL inline: no identity in source, identity in target, and a source NOT
            // NULL constraint. Such columns also get no comment statement here.
            foreach (var d in Differences
                         .Where(d => d.ObjectInSource.IdentitySequence != null || d.ObjectInTarget.IdentitySequence == null ||
                                     d.NotNullConstraint.ObjectInSource == null))
            {
                if (d.NotNullConstraint.ComparisonStatus == ComparisonStatus.Different)
                {
                    if (d.NotNullConstraint.EnabledDifferent || d.NotNullConstraint.ValidatedDifferent)
                    {
                        var sw = new StringWriter();
                        sw.AppendFormat("ALTER TABLE {0} MODIFY CONSTRAINT {1}", qualifiedColumnName, d.ObjectInTarget.NotNullConstraint.Name);

                        // When the source has no constraint, the statement names the target
                        // constraint with no ENABLE or VALIDATE suffix.
                        if (d.NotNullConstraint.ObjectInSource != null)
                        {
                            if (d.NotNullConstraint.EnabledDifferent)
                            {
                                sw.Append(d.NotNullConstraint.ObjectInSource.Enabled ? " ENABLE" : " DISABLE");
                            }

                            // VALIDATE/NOVALIDATE is also written when the source's enabled and
                            // validated flags disagree. For example, a source constraint that is
                            // enabled but not validated, with enabled differing, yields " ENABLE
                            // NOVALIDATE".
                            if (d.NotNullConstraint.ValidatedDifferent || d.NotNullConstraint.ObjectInSource.Enabled != d.NotNullConstraint.ObjectInSource.Validated)
                            {
                                sw.Append(d.NotNullConstraint.ObjectInSource.Validated ? " VALIDATE" : " NOVALIDATE");
                            }
                        }

                        sb.Add(sw.ToString());
                    }
                }

                if (d.CommentDifferent)
                {
                    // Single quotes in the comment are doubled for the SQL literal, and a null
                    // comment becomes an empty literal.
                    sb.Add($"COMMENT ON COLUMN {ScriptInfo.GetMappedFQN(d.ObjectInSource)} IS '{d.ObjectInSource.Comment?.Replace("'", "''")}';");
                }
            }

            // A column counts as invisible only if it is hidden and user generated. Columns
            // becoming visible are ordered by target ColumnID, so their VISIBLE statements follow
            // the target's column order.
            IOrderedEnumerable<ColumnDifference> visibles = Differences
                .Where((x => Visible(x.ObjectInSource) && Invisible(x.ObjectInTarget)))
                .OrderBy(x => x.ObjectInTarget.ColumnID);

            IEnumerable<ColumnDifference> invisibles = Differences.Where(x => Invisible(x.ObjectInSource) && Visible(x.ObjectInTarget));

            sb.AddRange(visibles.Select(d => ModifyColumnSql(d, "VISIBLE")));
            sb.AddRange(invisibles.Select(d => ModifyColumnSql(d, "INVISIBLE")));

            // These columns get a separate MODIFY ... NOT NULL statement after all other changes.
            IEnumerable<ColumnDifference> notNull = Differences.Where(x => DefaultOnNullChangingToNotNull(x) || DefaultOnNullAsIdentityChangingToDefaultAsIdentity(x));
            sb.AddRange(notNull.Select(d => ModifyColumnSql(d, "NOT NULL")));

            return sb;
        }

        /// <summary>
        /// Acts only when both sides have a NOT NULL constraint with a system name. It drops the
        /// target constraint and re-adds NOT NULL with the source's deferrability.
        /// </summary>
        private void HandleDeferrableOrDeferredDifferences(ColumnDifference difference, ICollection<string> statements)
        {
            if (difference?.NotNullConstraint == null) return;
            if (difference.NotNullConstraint?.ObjectInSource == null || !difference.NotNullConstraint.ObjectInSource.IsNotNull || !difference.NotNullConstraint.ObjectInSource.SystemName) return;
            if (difference.NotNullConstraint?.ObjectInTarget == null || !difference.NotNullConstraint.ObjectInTarget.IsNotNull || !difference.NotNullConstraint.ObjectInTarget.SystemName) return;

            if (difference.NotNullConstraint.DeferrableDifferent)
            {
                statements.Add(DropSystemNamedConstraintSql(difference));
                // The clause is picked from the target flag. Since the flags differ, a deferrable
                // target means the source is not deferrable, and the reverse.
                statements.Add(ModifyColumnSql(difference, difference.NotNullConstraint.ObjectInTarget.Deferrable ? "NOT NULL NOT DEFERRABLE" : "NOT NULL DEFERRABLE"));
            }
            else if (difference.NotNullConstraint.DeferredDifferent && difference.NotNullConstraint.ObjectInSource.Deferrable && difference.NotNullConstraint.ObjectInTarget.Deferrable)
            {
                statements.Add(DropSystemNamedConstraintSql(difference));
                statements.Add(ModifyColumnSql(difference, difference.NotNullConstraint.ObjectInTarget.Deferred ? "NOT NULL DEFERRABLE INITIALLY IMMEDIATE" : "NOT NULL DEFERRABLE INITIALLY DEFERRED"));
            }
        }

        private static bool DefaultOnNullChangingToNotNull(ColumnDifference x)
        {
            // True when the source is NOT NULL without DEFAULT ON NULL, and the target uses
            // DEFAULT ON NULL but not an identity DEFAULT ON NULL.
            return !x.ObjectInSource.Nullable
                   && !x.ObjectInSource.DefaultOnNull
                   && x.ObjectInTarget.DefaultOnNull
                   && !x.ObjectInTarget.IdentityDefaultOnNull;
        }

        private static bool DefaultOnNullAsIdentityChangingToDefaultAsIdentity(ColumnDifference x)
        {
            // The version check is an exact match on TwelveC, so later versions never select this
            // case.
            return x.ObjectInSource.IdentityDefault
                   && x.ObjectInTarget.IdentityDefaultOnNull
                   && ((IOracleDatabase)x.ObjectInTarget.Database).DatabaseVersion == DatabaseVersion.TwelveC;
        }

        private bool Visible(IColumn c)
        {
            return !Invisible(c);
        }

        private bool Invisible(IColumn c)
        {
            return c.Hidden && c.UserGenerated;
        }

        private string DropSystemNamedConstraintSql(ColumnDifference diff)
        {
            // Unlike GetSql's qualified name, this and ModifyColumnSql name the table through
            // ScriptInfo's mapped fully qualified name.
            return "ALTER TABLE " + ScriptInfo.GetMappedFQN(diff.ObjectInTarget.Parent)
                   + " DROP CONSTRAINT " + diff.ObjectInTarget.NotNullConstraint.Name;
        }

        private string ModifyColumnSql(ColumnDifference diff, string newProperties)
        {
            return $"ALTER TABLE {ScriptInfo.GetMappedFQN(diff.ObjectInTarget.Parent)} MODIFY {diff.ObjectInSource.FullyQualifiedName} {newProperties}";
        }

        /// <summary>
        /// Returns an ALTER TABLE x MODIFY column more_info sql string or null.
        /// </summary>
        private string GetModificationSql(ColumnDifference d)
        {
            // The writer starts with the column name. If no later step sets required, the name
            // alone is discarded and null is returned.
            bool required = false; // to track whether or not we need to print anything.
            bool datatypePrinted = false;
            var sw = new StringWriter();
            sw.Append(d.ObjectInSource.FullyQualifiedName);

            if (d.Datatype.ComparisonStatus == ComparisonStatus.Different)
            {
                sw.Append(' ');
                sw.Append(DatatypeScripter.ScriptDatatype(d.ObjectInSource.Datatype, ScriptInfo));
                required = true;
                datatypePrinted = true;
            }

            if (d.CollationDifferent)
            {
                // A null source collation is scripted as USING_NLS_COMP.
                sw.AppendFormat(" COLLATE {0}", d.ObjectInSource.Collation ?? "USING_NLS_COMP");
                required = true;
            }

            if (d.ObjectInSource?.IdentityFail ?? false)
            {
                // Only a warning is recorded. The identity clause is still built from whatever
                // flags the source column carries.
                ScriptInfo.Warnings.Add(WarningType.DefaultOptionAssumed, d.GetParent(), "{ ALWAYS/BY DEFAULT } option", d.ObjectInSource.Parent.Schema + "." + d.ObjectInSource.Parent.Name + "(" + d.ObjectInSource.Name + ")", "insufficient privileges");
            }

            // Any identity option or identity-sequence difference leads to rescripting the
            // column's identity.
            if (d.IdentityAlwaysDifferent || d.IdentityDefaultDifferent || d.IdentityDefaultOnNullDifferent || d.IdentitySequence.CacheSizeDifferent || d.IdentitySequence.CycleDifferent || d.IdentitySequence.IncrementByDifferent || d.IdentitySequence.LastNumberDifferent || d.IdentitySequence.MaxValueDifferent || d.IdentitySequence.MinValueDifferent || d.IdentitySequence.OrderDifferent || d.IdentitySequence.KeepDifferent)
            {
                // The datatype is written before the identity clause if the datatype step above
                // did not already write it.
                if (!datatypePrinted)
                {
                    sw.Append(' ');
                    sw.Append(DatatypeScripter.ScriptDatatype(d.ObjectInSource.Datatype, ScriptInfo));
                }

                // When the source has no identity kind, nothing identity-related is appended and
                // required stays unchanged. Removal is the DROP IDENTITY statement in GetSql.
                if (d.ObjectInSource.IdentityAlways || d.ObjectInSource.IdentityDefault || d.ObjectInSource.IdentityDefaultOnNull)
                {
                    string startWith = null;
                    ISequence source = d.ObjectInSource.IdentitySequence;
                    ISequence target = d.ObjectInTarget.IdentitySequence;

                    // With IgnoreSequenceCurrentValue set and a target sequence present, START
                    // WITH is written only when the target's last number lies outside the source
                    // range. Example: source range 1 to 100 and target last number 500 gives a
                    // warning and START WITH the source's last number. Otherwise, START WITH is
                    // always the source's last number.
                    if (ScriptInfo.Options[Option.IgnoreSequenceCurrentValue] && target != null)
                    {
                        // Increment sign matters: a descending sequence (IncrementBy < 0) whose
                        // MaxValue is below the target's last number, or an ascending one whose
                        // MinValue is above it, also counts as a range that loses the target
                        // position.
                        if ((source.MaxValue < target.LastNumber) || (source.MinValue > target.LastNumber) || (source.IncrementBy < 0 && source.MaxValue < target.LastNumber) || source.IncrementBy > 0 && source.MinValue > target.LastNumber)
                        {
                            // When the source sequence name parses as a GUID, neither the warning
                            // nor START WITH is added.
                            if (!Guid.TryParse(source.Name, out _))
                            {
                                ScriptInfo.Warnings.Add(WarningType.IdentitySequenceNumberLost, d.GetParent(), target.LastNumber, source.MinValue, source.MaxValue);
                                startWith = $" START WITH {source.LastNumber}";
                            }
                        }
                    }
                    else
                    {
                        startWith = $" START WITH {source.LastNumber}";
                    }

                    sw.Append(GetIdentityColumnModifySql(ScriptInfo, d, startWith));
                    required = true;
                }
            }

            if (d.ExpressionDifferent || d.DefaultOnNullDifferent)
            {
                // Virtual non-XML columns get GENERATED ALWAYS AS; other columns get DEFAULT. When
                // only DefaultOnNullDifferent is set and the source expression is empty, nothing
                // is appended.
                if (d.ObjectInSource.Virtual && !d.ObjectInSource.Datatype.IsXML)
                {
                    sw.AppendFormat(" GENERATED ALWAYS AS ({0})", SchemaMapObjectScripter.SchemaMapObjectText(d.ObjectInSource.Expression, ScriptInfo, null, false, null, false, null));
                    required = true;
                }
                else if (!string.IsNullOrEmpty(d.ObjectInSource.Expression))
                {
                    // ON NULL is written only when the source uses DEFAULT ON NULL and the target
                    // database is 12c or later.
                    var defaultOnNull = d.ObjectInSource.DefaultOnNull && ScriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC ? "ON NULL " : string.Empty;
                    sw.AppendFormat(" DEFAULT {0}{1}", defaultOnNull, SchemaMapObjectScripter.SchemaMapObjectText(d.ObjectInSource.Expression, ScriptInfo, null, false, null, false, null));
                    required = true;
                }
                else if (d.ExpressionDifferent)
                {
                    sw.Append(" DEFAULT NULL");
                    required = true;
                }
            }

            // build constraint clause
            if (d.ObjectInSource.IdentitySequence == null && d.ObjectInTarget.IdentitySequence == null && !d.ObjectInSource.DefaultOnNull && !d.ObjectInTarget.DefaultOnNull)
            {
                switch (d.NotNullConstraint.ComparisonStatus)
                {
                    // A constraint only in the source adds NOT NULL, with DISABLE if that
                    // constraint is disabled. A constraint only in the target makes the column
                    // NULL.
                    case ComparisonStatus.OnlyInSource:
                        sw.Append(" NOT NULL");
                        if (!d.NotNullConstraint.ObjectInSource.Enabled)
                        {
                            sw.Append(" DISABLE");
                        }

                        required = true;
                        break;
                    case ComparisonStatus.OnlyInTarget:
                        sw.Append(" NULL");
                        required = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (d.ObjectInSource.IdentitySequence == null && d.ObjectInTarget.IdentitySequence != null && d.NotNullConstraint.ObjectInSource != null)
                {
                    sw.Append(" NOT NULL");
                    if (!d.NotNullConstraint.ObjectInSource.Enabled)
                    {
                        sw.Append(" DISABLE");
                    }

                    required = true;
                }
            }

            // Encryption changes alone are enough to produce a MODIFY clause.
            required |= AppendEncryptionModificationClause(d, sw);

            return required ? sw.ToString() : null;
        }

        private static bool AppendEncryptionModificationClause(ColumnDifference d, StringWriter sw)
        {
            // True only when no column of the target table is encrypted. Algorithm clauses are
            // written only in that case.
            bool hasSalt = !d.ObjectInTarget.Parent.Columns.Any(c => c.Encrypt);
            if (d.ObjectInSource.Encrypt)
            {
                if (d.EncryptDifferent || d.SaltDifferent || (hasSalt && (d.EncryptAlgorithmDifferent || d.IntegrityAlgorithmDifferent)))
                {
                    sw.Append(" ENCRYPT");
                    if (hasSalt)
                    {
                        // The source values AES192 and SHA-1 are never written out, even when they
                        // differ.
                        if (d.EncryptAlgorithmDifferent && d.ObjectInSource.EncryptAlgorithm != "AES192")
                        {
                            sw.AppendFormat(" USING '{0}'", d.ObjectInSource.EncryptAlgorithm);
                        }

                        if (d.IntegrityAlgorithmDifferent && d.ObjectInSource.IntegrityAlgorithm != "SHA-1")
                        {
                            sw.AppendFormat(" '{0}'", d.ObjectInSource.IntegrityAlgorithm);
                        }
                    }

                    if (!d.ObjectInSource.Salt)
                    {
                        sw.Append(" NO SALT");
                    }

                    return true;
                }
            }
            else if (d.EncryptDifferent)
            {
                // The source column is unencrypted, so a difference here means the target's
                // encryption is removed.
                sw.Append(" DECRYPT");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called from GetModificationSql with an optional START WITH clause. For example, identity
        /// always with no sequence options and " START WITH 10" gives " GENERATED ALWAYS AS
        /// IDENTITY (START WITH 10)".
        /// </summary>
        internal static string GetIdentityColumnModifySql(SyncScriptInformation scriptInfo, ColumnDifference columnDifference, string startWith)
        {
            // assume isidentity
            StringWriter identityClause = new StringWriter();
            if (columnDifference.ObjectInSource.IdentityAlways)
            {
                identityClause.Append(" GENERATED ALWAYS AS IDENTITY");
            }
            else if (columnDifference.ObjectInSource.IdentityDefault)
            {
                identityClause.Append(" GENERATED BY DEFAULT AS IDENTITY");
            }
            else if (columnDifference.ObjectInSource.IdentityDefaultOnNull)
            {
                identityClause.Append(" GENERATED BY DEFAULT ON NULL AS IDENTITY");
            }

            StringWriter sequenceClause = new StringWriter();
            // When the identity sequences differ, only the changed options are scripted.
            // Otherwise, the source sequence's full options are scripted.
            bool dropAndRecreate = columnDifference.IdentitySequence.ComparisonStatus == ComparisonStatus.Different;
            if (dropAndRecreate)
            {
                SequenceScripter.GetModifySequenceOptions(columnDifference.IdentitySequence, scriptInfo, false, sequenceClause);
            }
            else
            {
                SequenceScripter.GetSequenceOptions(columnDifference.ObjectInSource.IdentitySequence, scriptInfo, false, sequenceClause);
            }

            if (!string.IsNullOrEmpty(startWith))
            { //modify with start with
                sequenceClause.Append(startWith);
            }

            // clean it up
            string sequenceClauseString = sequenceClause.ToString().Trim();
            // The parentheses are added only when some option or START WITH text remains after
            // trimming.
            if (sequenceClauseString.Length > 0)
            {
                identityClause.AppendFormat(" ({0})", sequenceClauseString);
            }

            return identityClause.ToString();
        }
    }
}
