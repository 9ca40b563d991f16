/*
 * Warning and error templates about a pair of mapped fields whose types, sizes, collations,
 * scales, precisions or XML schemas differ, so that comparing or migrating the data may truncate,
 * round, overflow or fail. Most take the two field names as {0} and {1}.
 */
using System;
using System.Resources;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal static class FieldMappingsStrings
	{
		public const string FIELD_COLLATION_MISMATCH = "Collations on the fields {0} and {1} vary, results may be unpredictable -  consider using the Force Binary Collation option.";
        public const string FIELD_SIZE_MISMATCH = "Character fields {0} and {1} have different sizes, migrating the data may cause truncation.";
        /// <summary>
        /// Has no placeholders and embeds \r\n breaks, so it always shows as the same three lines.
        /// </summary>
        public const string CLR_FIELD = "Because CLR columns can contain highly variable data,\r\ncomparison and deployment to other data types may\r\nfail or produce unexpected results.";
        public const string FIELD_ROUNDING_MISMATCH = "Decimal or numeric fields {0} and {1} have difference scales, migrating the data may cause rounding.";
        public const string FIELD_OVERFLOWING_MISMATCH = "Decimal or numeric fields {0} and {1} have different precisions, migrating the data may cause overflows.";
        public const string FIELD_XML_CONVERSION_MISMATCH = "A conversion to XML will occur when migrating from fields {0} to {1}, if the data isn't valid XML fragment this may cause errors.";
        public const string FIELD_XML_SCHEMA_MISMATCH = "The XML fields {0} and {1} have XML schemas associated with them, if the migrating data is not valid against the schema of the other, errors will occur.";
        /// <summary>
        /// Takes four arguments, the two field names and then their types in the same order; ("a",
        /// "b", "int", "xml") gives "The fields a and b have incomparable types int and xml."
        /// </summary>
        public const string FIELD_TYPE_MISMATCH = "The fields {0} and {1} have incomparable types {2} and {3}.";
        public const string FIELD_GUID_COMPARISON_KEY = "When using a uniqueidentifier as part of a comparison key and both fields are not uniqueidentifiers there may be unexpected behaviour. Only one of the fields {0} and {1} is a unique identifier.";
        public const string FIELD_SCRIPTS_COMPUTED_COLUMN = "One of the fields {0} and {1} are computed - computed columns cannot be compared when one of the data sources is a scripts folder.";
	}
}
