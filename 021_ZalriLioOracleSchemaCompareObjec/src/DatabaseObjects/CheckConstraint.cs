/*
 * Models a table check constraint whose condition text is set after construction, and tells
 * whether that text is nothing more than a not-null test on its single column.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    using System;

    internal sealed class CheckConstraint : Constraint<string>, ICheckConstraint
    {
        internal CheckConstraint(IHasConstraints parent, string name) : base(parent, name)
        {
        }

        public string Expression { get; internal set; }

        public bool IsNotNull
        {
            get
            {
                if (Columns.Count != 1)
                    return false;

                // Trimming lets surrounding spaces pass, and case is ignored, so for column NAME
                // the text ' "NAME" IS NOT NULL ' matches the quoted form.
                var expr = Expression.Trim();
                return string.Equals(expr, $"{Columns[0]} is not null", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(expr, $"\"{Columns[0]}\" is not null", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
