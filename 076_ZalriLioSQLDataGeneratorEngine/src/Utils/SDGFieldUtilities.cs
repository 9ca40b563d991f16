/*
 * Builds a user-facing message naming a field and listing the field names of every unique
 * constraint it belongs to, joined with "/".
 */
using System;
using System.Linq;
using System.Text;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    public class SDGFieldUtilities
    {
        public static string UniqueMessage(SDGField field)
        {
            return String.Format("{0} is part of the unique constraint {1}.", field.DisplayName, ConstraintDetails(field));
        }

        /// <summary>
        /// Names from all the field's constraints are flattened into one list with a single
        /// separator, so constraints {A,B} and {C} give "A/B/C", and a field with no constraints
        /// gives an empty string.
        /// </summary>
        private static string ConstraintDetails(SDGField field)
        {
            bool first = true;
            StringBuilder details = new StringBuilder();
            foreach(SDGUniqueConstraint constraint in field.SDGUniqueConstraints)
            {
                foreach (string otherFieldName in constraint.FieldNames)
                {
                    // The first flag puts separators only between names, never before the first
                    // one.
                    if (first == false)
                    {
                        details.Append("/");
                    }
                    first = false;
                    details.Append(otherFieldName);
                }
            }
            return details.ToString();
        }
    }
}
