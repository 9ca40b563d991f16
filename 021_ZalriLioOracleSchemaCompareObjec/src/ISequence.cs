namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A sequence, used for generating ordered numbers in a schema. It doesn't store any information
    /// other than the current state and incrementation rules.
    /// </summary>
    public interface ISequence : ISchemaObject, IDatabaseObject
    {
        /// <summary>
        /// The minimum value this sequence may reach before it stops being able to return numbers.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        decimal MinValue { get; }

        /// <summary>
        /// The maximum value this sequence may reach before it stops being able to return numbers.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        decimal MaxValue { get; }

        /// <summary>
        /// How much to increase the sequence by each time it is used.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        decimal IncrementBy { get; }

        /// <summary>
        /// The last number of this sequence recorded by the database.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        decimal LastNumber { get; }

        /// <summary>
        /// Whether next value of the sequence should be cycled when maximum or minimum value reached.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Cycle { get; }

        /// <summary>
        /// Whether sequence values are guaranteed to be generated on a first come first serve basis in 
        /// the event of multiple requests for sequence values (for example, RAC).
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Order { get; }

        /// <summary>
        /// Number of sequence values to pre-allocate and keep in memory for faster access.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        decimal CacheSize { get; }

        /// <summary>
        /// Whether the sequence is created with the KEEP option.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Keep { get; }

        /// <summary>
        /// Whether this is a session sequence.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Session { get; }
    }
}
