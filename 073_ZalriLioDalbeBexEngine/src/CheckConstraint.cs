using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.DatabaseObjects;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using System.Linq.Expressions;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Represents a checkconstraint object within a database.
    /// </summary>
    public sealed class CheckConstraint : ISysobjectIdentifiable, IDatabaseObject, ITSqlObject, ICanExistenceCheck, ISystemNameable, IHaveScriptSources, ZalriLio.DalbeBex.Engine.Model.ISqlComparable
    {
        /// <summary>
        /// Holds the column names read from a snapshot until PatchUpAfterDeserialization resolves
        /// them against the owning table, after which it is set to null.
        /// </summary>
        private string[] m_FieldNamesFromDeserialization;
        private readonly bool m_CaseSensitive;

        internal CheckConstraint(string name, bool isSystemNamed, bool caseSensitive)
        {
            NoCheck = false;

            Name = name;
            m_CaseSensitive = caseSensitive;
            Fields = new Fields(caseSensitive);
            SystemNamed = isSystemNamed;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="constraint"/>
        /// <param name="newParent"/>
        internal CheckConstraint(CheckConstraint constraint, Table newParent)
        {
            // Stays null when the source has no fields, so a copy of a constraint still waiting
            // for patch-up keeps a null Fields too.
            Fields = null;
            Name = constraint.Name;
            Table = newParent;
            SystemNamed = constraint.SystemNamed;
            ScriptSourceForDefinition = constraint.ScriptSourceForDefinition;
            ScriptSourceNocheck = constraint.ScriptSourceNocheck;
            NotForReplication = constraint.NotForReplication;
            Disabled = constraint.Disabled;
            SysobjectID = constraint.SysobjectID;
            Text = constraint.Text;
            m_CaseSensitive = constraint.m_CaseSensitive;
            NoCheck = constraint.NoCheck;

            if (constraint.Fields != null)
            {
                Fields = new Fields(m_CaseSensitive);
                // Each field is cloned and pointed at the new parent, so the copy never shares
                // Field objects with the source table.
                foreach (IField field in constraint.Fields)
                {
                    Field cloneField = field.Clone();
                    cloneField.Table = newParent;
                    Fields.Add(cloneField);
                }
            }
        }

        /// <summary>
        /// Serialisation constructor
        /// </summary>
        internal CheckConstraint(NullableBinaryReader reader)
        {
            NoCheck = false;
            Fields = null;
            // The version number read first decides which fields follow; the reads below must stay
            // in the same order as the writes in Serialize.
            var dataVersion = reader.ReadSingle();

            Name = reader.ReadString();
            NotForReplication = reader.ReadBoolean();
            Disabled = reader.ReadBoolean();

            // Snapshots older than 4 carry no sysobjects ID, so SysobjectID stays 0 for them.
            if (dataVersion >= 4f)
            {
                SysobjectID = reader.ReadInt32();
            }

            Text = reader.ReadString();

            // A version 1 snapshot ends after Text: case sensitivity and field names are not read,
            // so m_FieldNamesFromDeserialization stays null.
            if (dataVersion > 1f)
            {
                m_CaseSensitive = reader.ReadCaseSensitivityBoolean();

                // NoCheck is only present after 1.1; older snapshots keep the default false.
                if (dataVersion > 1.1f)
                {
                    NoCheck = reader.ReadBoolean();
                }

                var fieldNamesCount = reader.ReadInt32();
                m_FieldNamesFromDeserialization = new string[fieldNamesCount];
                for (int i = 0; i < fieldNamesCount; ++i)
                {
                    m_FieldNamesFromDeserialization[i] = reader.ReadString();
                }
                if (dataVersion >= 4.1f)
                {
                    SystemNamed = reader.ReadBoolean();
                }
                // Before 11.45 both script sources stay null, and ScriptSources then yields two
                // nulls.
                if (dataVersion >= 11.45f)
                {
                    ScriptSourceForDefinition = Registration.ReadFromSnapshot.ScriptSourceFromSnapshot.Deserialize(reader);
                    ScriptSourceNocheck = Registration.ReadFromSnapshot.ScriptSourceFromSnapshot.Deserialize(reader);
                }
            }
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            // The version written here has to be at least every threshold tested in the reading
            // constructor, or newer fields would be skipped on read.
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(NotForReplication);
            writer.Write(Disabled);
            writer.Write(SysobjectID);
            writer.Write(Text);
            writer.Write(m_CaseSensitive);
            writer.Write(NoCheck);
            // Throws if Fields is still null, so Serialize needs the fields to be set first,
            // either by construction or by patch-up.
            writer.Write(Fields.Count);
            foreach (IField field in Fields)
            {
                writer.Write(field.Name);
            }
            writer.Write(SystemNamed);
            Registration.ReadFromSnapshot.ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceForDefinition);
            Registration.ReadFromSnapshot.ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceNocheck);
        }

        internal void PatchUpAfterDeserialization(Table table)
        {
            Table = table;
            // The list is sized from the names read, and fields are looked up by name in the
            // table, so the table's columns must already be in place.
            if (m_FieldNamesFromDeserialization == null) m_FieldNamesFromDeserialization = new string[0];
            Fields = new Fields(m_CaseSensitive, m_FieldNamesFromDeserialization.Length);
            foreach (var name in m_FieldNamesFromDeserialization)
            {
                // A FileTable is searched through AllFields rather than Fields, so names of
                // columns that only AllFields holds can still be resolved.
                var indexFromName = ((table is FileTable) ? ((FileTable)table).AllFields : table.Fields);
                var field = indexFromName[name];
                Fields.Add(field);
            }
            m_FieldNamesFromDeserialization = null;
        }

        /// <summary>
        /// The owner Database of the checkconstraint
        /// </summary>
        public Database Database { get { return Table.Database; } }

        /// <summary>
        /// The type of the database object
        /// </summary>
        public ObjectType ObjectType { get { return ObjectType.CheckConstraint; } }

        /// <summary>
        /// The collection of fields to which this checkconstraint applies.
        /// </summary>
        public Fields Fields { get; private set; }

        /// <summary>
        /// Reference to the owner Table object of the checkconstraint.
        /// </summary>
        internal Table Table { get; set; }

        /// <summary>
        /// This is true if the constraint is a NOCHECK constraint, false if it is a CHECK constraint.
        /// </summary>
        public bool NoCheck { get; internal set; }

        /// <summary>
        /// If the checkconstraint was constructed from a live database then this will store its sysobjects ID.
        /// </summary>
        public int SysobjectID { get; set; }

        /// <summary>
        /// <para>The name of the checkconstraint escaped using square brackets where necessary.</para>
        /// <para>E.g., constraint name 'a]b' would be returned as "[a]]b]"</para>
        /// </summary>
        public string QualifiedName
        {
            get { return ZalriLio.DalbeBex.Engine.Utils.EncloseInSquareBrackets(Name); }
        }

        /// <summary>
        /// The name of the checkconstraint.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// <para>
        /// Gets the fully qualified name of the checkconstraint (in the form 
        /// [OWNER].[CheckConstraintName]). Each section is escaped with square 
        /// brackets where necessary.
        /// </para>
        /// <para>Note that only the CheckConstraint name by itself is checked for 
        /// square brackets in it, this stops a CheckConstraint called [Other].CheckConstraint 
        /// being encoded as [[Other]].[CheckConstraint] but does mean that 
        /// Other.CheckConstraint yields [Other.CheckConstraint] when it could yield 
        /// [Other].[CheckConstraint]</para>
        /// </summary>
        public string FullyQualifiedName
        {
            get { return ZalriLio.DalbeBex.Engine.Utils.BuildFullyQualifiedName(Owner, Name); }
        }

        /// <summary>
        /// A convenience value equal to the Owner property of this checkconstraints Table.
        /// </summary>
        public string Owner { get { return Table.Owner; } }

        /// <summary>
        /// True if this checkconstraint is "not for replication".
        /// </summary>
        public bool NotForReplication { get; internal set; }

        /// <summary>
        /// True if this checkconstraint is disabled.
        /// </summary>
        public bool Disabled { get; internal set; }

        /// <summary>
        ///  The definition text of the Check Constraint.
        /// </summary>
        public string Text { get; internal set; }

        /// <summary>
        ///  The ScriptSource that contains the bulk of the check constraint.
        /// </summary>
        public ScriptSource ScriptSourceForDefinition { get; internal set; }

        /// <summary>
        ///  The ScriptSource for 'nocheck'. Normally empty, unless this constraint was defined as nocheck
        /// </summary>
        public ScriptSource ScriptSourceNocheck { get; internal set; }

        /// <summary>
        /// The ScriptSources of the check constraint
        /// </summary>
        public IEnumerable<ScriptSource> ScriptSources 
        {
            get
            {
                yield return ScriptSourceForDefinition;
                yield return ScriptSourceNocheck;
            }
        }

        /// <summary>
        /// True if this check constraint was named by the system (with a generated name - e.g. "CK__Table__Colum__45673")
        /// </summary>
        public bool SystemNamed { get; set; }

        /// <summary>
        /// Two constraints are equal when CompareWith reports no differences under the context's
        /// options; anything that is not a CheckConstraint is never equal.
        /// </summary>
        public bool Equals(IDatabaseObject obj, ComparisonContext context)
        {
            var other = obj as CheckConstraint;
            if (other == null) return false;

            var differences = CompareWith(other, context);
            return differences.Any() == false;
        }

        public bool Equals(IDatabaseObject target, Options options)
        {
            return Equals(target, new ComparisonContext(options, null));
        }

        IEnumerable<EqualityDifference> ZalriLio.DalbeBex.Engine.Model.ISqlComparable.CompareWith(ZalriLio.DalbeBex.Engine.Model.ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((CheckConstraint)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(CheckConstraint target, ComparisonContext context)
        {
            var options = context.Options;
            // Each property is compared only when its ignore option is off, and each mismatch
            // yields one difference.
            if (!options.AreAllEnabled(Options.IgnoreNotForReplication) && NotForReplication != target.NotForReplication)
            {
                yield return Difference("Not for replication", x => x.NotForReplication, target);
            }
            //Treat options for Disabled, Nocheck and WithNoCheck as mutually exclusive.
            if (!options.AreAllEnabled(Options.IgnoreNocheckAndWithNocheck) && (Disabled != target.Disabled))
            {
                yield return Difference(x => x.Disabled, target);
            }
            if (!options.AreAnyEnabled(Options.IgnoreWithNocheck, Options.IgnoreNocheckAndWithNocheck)
                    && NoCheck != target.NoCheck)
            {
                yield return Difference("No check", x => x.NoCheck, target);
            }
            // The definitions are compared with a text check that tolerates extra parentheses, so
            // "(a>0)" and "((a>0))" can count as equal.
            if (!ParserHelper.TextEqualWithExtraParantheses(Text, target.Text, options))
            {
                yield return Difference(x => x.Text, target);
            }
        }

        private EqualityDifference Difference<T>(Expression<Func<CheckConstraint, T>> propertyAccessorExpression, CheckConstraint other)
        {
            return EqualityDifferenceFactory.AddContext(EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other), this, other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, CheckConstraint other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Check constraint", this, other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<CheckConstraint, T>> expr, CheckConstraint other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }


        internal string GetSQL(Options options, bool includeConstraintNames, string temporaryConstraintPrefix = null)
        {
            StringBuilder sb = new StringBuilder(300);

            // A name is written when the caller asks for names or IgnoreConstraintNames is off;
            // after that, a system-generated name is still left out while
            // IgnoreSystemNamedConstraintNames is on.
            if (includeConstraintNames || options.AreAllEnabled(Options.IgnoreConstraintNames) == false)
            {
                if (SystemNamed == false || (SystemNamed && options.AreAllEnabled(Options.IgnoreSystemNamedConstraintNames) == false))
                {
                    sb.Append("CONSTRAINT ");
                    // When temporaryConstraintPrefix is given, a temporary name is built from it
                    // and Name.
                    sb.Append(ZalriLio.DalbeBex.Engine.Utils.EncloseInSquareBrackets(TemporaryObjectNameCreator.GetTemporaryNameWithHash(temporaryConstraintPrefix, Name)));
                    sb.Append(" ");
                }
            }

            sb.Append("CHECK ");
            if (NotForReplication && options.AreAllEnabled(Options.IgnoreNotForReplication) == false)
            {
                sb.Append("NOT FOR REPLICATION ");
            }

            sb.Append("(");
            sb.Append(Text);
            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Produces names shaped like CK__{table up to 9 chars}__{column up to 5 chars}__{hex}. For
        /// example, table "Customers01" and column "Amount" give "CK__Customers__Amoun__" followed
        /// by the hex digits.
        /// </summary>
        internal static string GenerateConstraintName(string tableName, string columnName)
        {
            var sb = new StringBuilder(36);
            sb.Append("CK__");
            if (tableName.Length > 9)
            {
                sb.Append(tableName.Substring(0, 9));
            }
            else
            {
                sb.Append(tableName);
            }
            sb.Append("__");
            if (columnName.Length > 5)
            {
                sb.Append(columnName.Substring(0, 5));
            }
            else
            {
                sb.Append(columnName);
            }
            // X6 pads to at least six hex digits but does not cut a longer value, so the suffix
            // can be longer than six.
            sb.AppendFormat("__{0:X6}", (Utils.Random.Next() & 0xFFFFFFFF));
            return sb.ToString();
        }

        internal sealed class Comparer : IComparer<CheckConstraint>
        {
            #region IComparer<CheckConstraint> Members
            /// <summary>
            /// Null sorts before any constraint. Non-null constraints are ordered by definition
            /// text, which assumes Text is non-null.
            /// </summary>
            public int Compare(CheckConstraint x, CheckConstraint y)
            {
                if (x == null && y == null)
                    return 0;

                if (x == null)
                    return -1;

                if (y == null)
                    return 1;

                return x.Text.CompareTo(y.Text);
            }
            #endregion
        }

    }
}
