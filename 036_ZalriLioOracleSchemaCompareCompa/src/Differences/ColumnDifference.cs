/*
 * Compares a table column in the source schema with its counterpart in the target, recording one
 * flag or nested difference per property. When both sides exist, CompareProperties first compares
 * the not-null constraint and identity sequence as nested differences and folds their status in.
 * It then sets the flat flags and finally calls BothComparison for datatype, comment and name.
 * When only one side exists, every flat flag is set and nested differences are built with null on
 * the missing side. The class attributes name the special handling done by hand below: Expression
 * goes through the SQL comparator, the identity flags go through IsIdentityValDifferent, and
 * Datatype and Comment are excluded from generic comparison.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IColumn))]
    [ComparisonMethod("Expression", PropertyComparator.Sql)]
    [ComparisonExclusion("Datatype")]
    [ComparisonExclusion("Comment")]
    [ComparisonMethod("IdentityAlways", PropertyComparator.Custom, "IsIdentityValDifferent")]
    [ComparisonMethod("IdentityDefault", PropertyComparator.Custom, "IsIdentityValDifferent")]
    public sealed class ColumnDifference : ObjectDifference<IColumn>, IHasParentSchemaObjectDifference
    {
        internal ColumnDifference(DatabaseComparison comparison, IColumn source, IColumn target)
            : base(comparison, source, target)
        {
        }

        public bool NameDifferent { get; private set; }  
        /// <summary>
        /// True when the name is the only thing found different. It is set only if the status was
        /// still Equal when the name check in BothComparison ran.
        /// </summary>
        public bool JustNameDifferent { get; private set; }  

        public ISchemaObjectDifference GetParent()
        {
            // Uses whichever side exists, so this works for source-only and target-only columns.
            // It asks the comparison for the difference of that parent object.
            return Comparison.GetDifference((ObjectInSource ?? ObjectInTarget).Parent);
        }

        private bool IsIdentityValDifferent(bool valueA, bool valueB, ComparisonState state)
        {
            // An identity flag counts as different only if neither side has IdentityFail set. For
            // example, source IdentityAlways true and target false gives false when the target's
            // IdentityFail is true, and true when both IdentityFail values are false.
            return !ObjectInSource.IdentityFail && !ObjectInTarget.IdentityFail && valueA != valueB;
        }

        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
			// Columns of a materialized view skip the datatype comparison, which leaves Datatype
			// unset and the status unaffected by datatype.
			if (!(ObjectInSource.Parent is IMaterializedView))
			{
				Datatype = DatatypeDifference.GetDifference(Comparison, ObjectInSource.Datatype, ObjectInTarget.Datatype, state);
				Utils.SetParentComparisonStatus(Datatype, ref s);
			}

            // Comments are compared ignoring line breaks. CommentDifferent is recorded regardless
            // of options, while the status changes only when IgnoreObjectComments is off.
            if (!Utils.CompareIgnoringLineBreak(ObjectInSource.Comment, ObjectInTarget.Comment))
            {
                CommentDifferent = true;
                if (!state.Options[Option.IgnoreObjectComments])
                {
                    s = ComparisonStatus.Different;
                }
            }

            if (ObjectInSource.Name != ObjectInTarget.Name)
            {
                NameDifferent = true;
                // This is read before s is overwritten. If datatype, comment and every earlier
                // property matched, s is still Equal, so a rename alone gives JustNameDifferent
                // true.
                JustNameDifferent = s == ComparisonStatus.Equal;
                s = ComparisonStatus.Different;
            }
        }

        /// <summary>
        /// With only the source column, the datatype difference is built against a null target.
        /// TargetComparison mirrors this with a null source.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
            Datatype = DatatypeDifference.GetDifference(Comparison, ObjectInSource.Datatype, null, state);
        }

        private void TargetComparison(ComparisonState state)
        {
            Datatype = DatatypeDifference.GetDifference(Comparison, null, ObjectInTarget.Datatype, state);
        }

        /// <summary>
        /// Stays null for materialized view columns when both sides exist, because BothComparison
        /// skips the datatype there.
        /// </summary>
        public DatatypeDifference Datatype { get; private set; }


        public CheckConstraintDifference NotNullConstraint { get; private set; }
        public bool HiddenDifferent { get; private set; }

        public bool UserGeneratedDifferent { get; private set; }

        public bool IdentityAlwaysDifferent { get; private set; }

        public bool IdentityDefaultDifferent { get; private set; }

        public bool IdentityDefaultOnNullDifferent { get; private set; }

        public SequenceDifference IdentitySequence { get; private set; }
        public bool VirtualDifferent { get; private set; }
        public bool ExpressionDifferent { get; private set; }
        public bool EvaluateUsingDifferent { get; private set; }
        public bool UnusableBeforeDifferent { get; private set; }
        public bool UnusableBeginningWithDifferent { get; private set; }
        public bool DefaultOnNullDifferent { get; private set; }
        public bool EncryptDifferent { get; private set; }
        public bool EncryptAlgorithmDifferent { get; private set; }
        public bool IntegrityAlgorithmDifferent { get; private set; }
        public bool SaltDifferent { get; private set; }
        public bool InMemoryDefaultDifferent { get; private set; }
        public bool InMemoryDifferent { get; private set; }
        public bool InMemoryMemCompressDifferent { get; private set; }
        public bool CollationDifferent { get; private set; }

        public bool CommentDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var comp = ComparisonStatus.Equal;


            // Both nested differences are built from the paired sub-objects of the two columns and
            // compared. Their statuses are folded into comp before the flat flags are examined.
            NotNullConstraint = new CheckConstraintDifference(Comparison, ObjectInSource.NotNullConstraint, ObjectInTarget.NotNullConstraint);
            IdentitySequence = new SequenceDifference(Comparison, ObjectInSource.IdentitySequence, ObjectInTarget.IdentitySequence);

            NotNullConstraint.Compare(state);
            Utils.SetParentComparisonStatus(NotNullConstraint, ref comp);

            HiddenDifferent = ObjectInSource.Hidden != ObjectInTarget.Hidden;
            UserGeneratedDifferent = ObjectInSource.UserGenerated != ObjectInTarget.UserGenerated;
            // Identity flags go through IsIdentityValDifferent so that IdentityFail on either side
            // suppresses the difference.
            IdentityAlwaysDifferent = IsIdentityValDifferent(ObjectInSource.IdentityAlways, ObjectInTarget.IdentityAlways, state);
            IdentityDefaultDifferent = IsIdentityValDifferent(ObjectInSource.IdentityDefault, ObjectInTarget.IdentityDefault, state);
            IdentityDefaultOnNullDifferent = ObjectInSource.IdentityDefaultOnNull != ObjectInTarget.IdentityDefaultOnNull;
            IdentitySequence.Compare(state);

            Utils.SetParentComparisonStatus(IdentitySequence, ref comp);

            VirtualDifferent = ObjectInSource.Virtual != ObjectInTarget.Virtual;
            // Expressions are compared by SqlComparator.PlsqlDifferent with the comparison's owner
            // mapping, not by string inequality.
            ExpressionDifferent =
                SqlComparator.PlsqlDifferent(ObjectInSource.Expression, ObjectInTarget.Expression, Comparison.OwnerMapping, state);
            EvaluateUsingDifferent =
                ObjectInSource.EvaluateUsing != ObjectInTarget.EvaluateUsing;
            UnusableBeforeDifferent =
                ObjectInSource.UnusableBefore != ObjectInTarget.UnusableBefore;
            UnusableBeginningWithDifferent =
                ObjectInSource.UnusableBeginningWith != ObjectInTarget.UnusableBeginningWith;
            DefaultOnNullDifferent =
                ObjectInSource.DefaultOnNull != ObjectInTarget.DefaultOnNull;
            EncryptDifferent =
                ObjectInSource.Encrypt != ObjectInTarget.Encrypt;
            EncryptAlgorithmDifferent =
                ObjectInSource.EncryptAlgorithm != ObjectInTarget.EncryptAlgorithm;
            IntegrityAlgorithmDifferent =
                ObjectInSource.IntegrityAlgorithm != ObjectInTarget.IntegrityAlgorithm;
            SaltDifferent =
                ObjectInSource.Salt != ObjectInTarget.Salt;
            InMemoryDefaultDifferent =
                ObjectInSource.InMemoryDefault != ObjectInTarget.InMemoryDefault;
            InMemoryDifferent =
                ObjectInSource.InMemory != ObjectInTarget.InMemory;
            InMemoryMemCompressDifferent =
                ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
            CollationDifferent =
                ObjectInSource.Collation != ObjectInTarget.Collation;

            // The flat flags can only turn an Equal status into Different. All of them are
            // recorded either way.
            if (comp == ComparisonStatus.Equal)
            {
                if (HiddenDifferent || UserGeneratedDifferent || IdentityAlwaysDifferent || IdentityDefaultDifferent 
					|| IdentityDefaultOnNullDifferent || VirtualDifferent || ExpressionDifferent || EvaluateUsingDifferent
					|| UnusableBeforeDifferent || UnusableBeginningWithDifferent || DefaultOnNullDifferent || EncryptDifferent
					|| EncryptAlgorithmDifferent || IntegrityAlgorithmDifferent || SaltDifferent || InMemoryDefaultDifferent ||
					InMemoryDifferent || InMemoryMemCompressDifferent || CollationDifferent)
                    comp = ComparisonStatus.Different;
            }

            // This call must stay last. BothComparison derives JustNameDifferent from whether comp
            // is still Equal, so running it earlier would report a rename as the only difference
            // even when later properties differ.
            BothComparison(state, ref comp);

            return comp;
        }

        /// <summary>
        /// For a source-only column, every flat flag is true and the nested differences get a null
        /// target, so every property is reported as differing.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            NotNullConstraint = new CheckConstraintDifference(Comparison, ObjectInSource.NotNullConstraint, null);
            HiddenDifferent = true;
            UserGeneratedDifferent = true;
            IdentityAlwaysDifferent = true;
            IdentityDefaultDifferent = true;
            IdentityDefaultOnNullDifferent = true;
            IdentitySequence = new SequenceDifference(Comparison, ObjectInSource.IdentitySequence, null);
            VirtualDifferent = true;
            ExpressionDifferent = true;
            EvaluateUsingDifferent = true;
            UnusableBeforeDifferent = true;
            UnusableBeginningWithDifferent = true;
            DefaultOnNullDifferent = true;
            EncryptDifferent = true;
            EncryptAlgorithmDifferent = true;
            IntegrityAlgorithmDifferent = true;
            SaltDifferent = true;
            InMemoryDefaultDifferent = true;
            InMemoryDifferent = true;
            InMemoryMemCompressDifferent = true;
            CollationDifferent = true;

            SourceComparison(state);
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            // A target-only column mirrors the source-only case, with null on the source side of
            // each nested difference.
            NotNullConstraint = new CheckConstraintDifference(Comparison, null, ObjectInTarget.NotNullConstraint);
            HiddenDifferent = true;
            UserGeneratedDifferent = true;
            IdentityAlwaysDifferent = true;
            IdentityDefaultDifferent = true;
            IdentityDefaultOnNullDifferent = true;
            IdentitySequence = new SequenceDifference(Comparison, null, ObjectInTarget.IdentitySequence);
            VirtualDifferent = true;
            ExpressionDifferent = true;
            EvaluateUsingDifferent = true;
            UnusableBeforeDifferent = true;
            UnusableBeginningWithDifferent = true;
            DefaultOnNullDifferent = true;
            EncryptDifferent = true;
            EncryptAlgorithmDifferent = true;
            IntegrityAlgorithmDifferent = true;
            SaltDifferent = true;
            InMemoryDefaultDifferent = true;
            InMemoryDifferent = true;
            InMemoryMemCompressDifferent = true;
            CollationDifferent = true;
            TargetComparison(state);
        }
    }
}
