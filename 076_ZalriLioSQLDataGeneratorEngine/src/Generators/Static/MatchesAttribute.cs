using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Static
{
    /// <summary>
    /// The base attribute used for attributing static generator classes
    /// specifying which tables and fields the generator should be used with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class MatchesAttribute : Attribute
    {
        /// <summary>
        /// Table and Field stay null here, so any table and column name matches and only the
        /// foreign key flag and score count.
        /// </summary>
        public MatchesAttribute(bool isForeignKey, int score)
        {
            IsForeignKey = isForeignKey;
            Score = score;
        }

        /// <summary>
        /// IsForeignKey stays false here and in every later constructor, so these matches never
        /// apply to foreign key columns.
        /// </summary>
        public MatchesAttribute(string field, int score)
        {
            Field = field;
            Score = score;
        }

        /// <summary>
        /// MinValue and MaxValue keep int.MinValue unless one of the two range constructors sets
        /// them.
        /// </summary>
        public MatchesAttribute(string field, int minValue, int maxValue, int score)
        {
            Field = field;
            MinValue = minValue;
            MaxValue = maxValue;
            Score = score;
        }

        public MatchesAttribute(string table, string field, int score)
        {
            Score = score;
            Field = field;
            Table = table;
        }

        public MatchesAttribute(string table, string field, int minValue, int maxValue, int score)
        {
            Table = table;
            Field = field;
            MinValue = minValue;
            MaxValue = maxValue;
            Score = score;
        }

        public string Table { get; }
        public string Field { get; }
        /// <summary> Int (used for range generators) min value </summary>
        public int MinValue { get; } = int.MinValue;
        /// <summary> Int (used for range generators) max value </summary>
        public int MaxValue { get; } = int.MinValue;
        public int Score { get; }
        public bool IsForeignKey { get; }
    }
}
