/*
 * Fixed progress and error texts for a comparison session; the MSG_ entries with {0} and {1} are
 * composite-format templates that take one or two object names, and the rest are used as written.
 */
using System.Resources;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal static class ComparisonSessionStrings
	{
        public const string MSG_CONNECT = "Connecting to servers";
        /// <summary>
        /// Formatted with "dbo.A" and "dbo.B" this gives "Comparing dbo.A to dbo.B"; MSG_COMPARE1
        /// is the one-object form.
        /// </summary>
        public const string MSG_COMPARE2 = "Comparing {0} to {1}";
        public const string MSG_COMPARE1 = "Comparing {0}";
        public const string MSG_SCRIPT = "Scripting {0}";

        public const string MSG_CS_COMPARE2 = "Performing checksum comparison of {0} to {1}";
        public const string MSG_CS_COMPARE1 = "Performing checksum comparison of {0}";

        public const string ERR_NOTNULL = "Argument must not be null.";
        public const string ERR_DB1_NULL = "Database1 is null.";
        public const string MSG_TIMEREMAIN = "Calculating time remaining";
	}
}
