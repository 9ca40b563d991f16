using System.Text.RegularExpressions;
using Reflector;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
	/// An enumeration of all the possible rule constraint types.
    /// </summary>
    public enum RuleConstraintType
    {
		/// <summary>
		/// A constraint which indicates that the source value must equal the test value.
		/// </summary>
        Equals,                 // Source = Test

		/// <summary>
		/// A constraint which indicates that the source value must not equal the test value.
		/// </summary>
        NotEquals,              // Source != Test

		/// <summary>
		/// A constraint which indicates that the source value must be less than the test value.
		/// </summary>
        LessThan,               // Source < Test

		/// <summary>
		/// A constraint which indicates that the source value must be greater than the test value.
		/// </summary>
        GreaterThan,            // Source > Test

		/// <summary>
		/// A constraint which indicates that the source value must be less than or equal to the test value.
		/// </summary>
        LessThanOrEqual,        // Source <= Test

		/// <summary>
		/// A constraint which indicates that the source value must be greater than or equal to the test value.
		/// </summary>
        GreaterThanOrEqual,     // Source >= Test

		/// <summary>
		/// A constraint which indicates that the source value must match the regular expression supplied in test value.
		/// </summary>
        Matches,                // Source ~ Regex(Test)

		/// <summary>
		/// A constraint which indicates that the source value must not match the regular expression supplied in test value.
		/// </summary>
        DoesNotMatch            // Source !~ Regex(Test)
    }
}
