/*
 * Compares the settings of two sequences and records one flag per attribute, including min and max
 * value, increment, last number, cycle, order, cache size, keep and session. LastNumber is the
 * only attribute that depends on an option: IsLastNumberDifferent counts it only when sequence
 * last-number comparison is on, and the class attribute also names that method for the LastNumber
 * property. CompareProperties returns Different if any flag is set. The one-sided methods set
 * every flag true without reading the objects.
 */
namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	using System;
	
	using ZalriLio.Oracle.SchemaCompare.ObjectModel;
		
	/// <summary>
	/// Represents difference between two <see cref="ISequence"/> objects.
	/// </summary>
	[DifferenceAttribute(typeof(ISequence))]
	[ComparisonMethodAttribute("LastNumber", PropertyComparator.Custom, "IsLastNumberDifferent")]
	public sealed class SequenceDifference : SchemaObjectDifference<ISequence>
	{		
		/// <summary>
		/// creates instance of <see cref="SequenceDifference"/>
		/// </summary>
		/// <param name="comparison">Comparison session</param>
		/// <param name="source">Instance in source model</param>
		/// <param name="target">Instance in  target model</param>
		internal SequenceDifference(DatabaseComparison comparison, ISequence source, ISequence target)
			: base(comparison, source, target)
		{
		}
		
        /// <summary>
        /// Takes the comparison state as well as the two values, so the answer depends on options
        /// and not only on the numbers.
        /// </summary>
        private static bool IsLastNumberDifferent(decimal a, decimal b, ComparisonState state)
        {
            // With the option off, LastNumber values of 100 and 250 report as equal; with it on,
            // the same pair reports as different.
            if (!state.Options[Option.ComparingSequenceLastNumber])
            {
                return false;
            }
            else
            {
                return a != b;
            }
        }
        public bool MinValueDifferent { get; private set; }
        public bool MaxValueDifferent { get; private set; }
        public bool IncrementByDifferent { get; private set; }
        public bool LastNumberDifferent { get; private set; }
        public bool CycleDifferent { get; private set; }
        public bool OrderDifferent { get; private set; }
        public bool CacheSizeDifferent { get; private set; }
        public bool KeepDifferent { get; private set; }
        public bool SessionDifferent { get; private set; }
		
		protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus result = ComparisonStatus.Equal;
            MinValueDifferent = ObjectInSource.MinValue != ObjectInTarget.MinValue;
            MaxValueDifferent = ObjectInSource.MaxValue != ObjectInTarget.MaxValue;
            IncrementByDifferent = ObjectInSource.IncrementBy != ObjectInTarget.IncrementBy;
            // This is the only flag here that passes through an option check; every other
            // attribute is compared directly.
            LastNumberDifferent = IsLastNumberDifferent(ObjectInSource.LastNumber, ObjectInTarget.LastNumber, state);
            CycleDifferent = ObjectInSource.Cycle != ObjectInTarget.Cycle;
            OrderDifferent = ObjectInSource.Order != ObjectInTarget.Order;
            CacheSizeDifferent = ObjectInSource.CacheSize != ObjectInTarget.CacheSize;
            KeepDifferent = ObjectInSource.Keep != ObjectInTarget.Keep;
            SessionDifferent = ObjectInSource.Session != ObjectInTarget.Session;
            if (result == ComparisonStatus.Equal)
            {
                // Any single flag gives Different. For example, two sequences that differ only in
                // LastNumber give Equal while the option is off.
                if (MinValueDifferent || MaxValueDifferent || IncrementByDifferent || LastNumberDifferent || CycleDifferent || OrderDifferent || CacheSizeDifferent || KeepDifferent || SessionDifferent)
                {
                    result = ComparisonStatus.Different;
                }
            }
            return result;
        }
		
        protected override void CompareSourceProperties(ComparisonState state)
        {
            // LastNumberDifferent is set true here even when the last-number option is off, since
            // this method does not check any option.
            MinValueDifferent = MaxValueDifferent = IncrementByDifferent = LastNumberDifferent = CycleDifferent = OrderDifferent = CacheSizeDifferent = KeepDifferent = SessionDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            MinValueDifferent = MaxValueDifferent = IncrementByDifferent = LastNumberDifferent = CycleDifferent = OrderDifferent = CacheSizeDifferent = KeepDifferent = SessionDifferent = true;
        }
	}
}
