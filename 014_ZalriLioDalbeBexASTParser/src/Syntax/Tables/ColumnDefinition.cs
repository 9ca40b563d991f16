/*
 * Represents one column definition in a parsed table-definition syntax tree and reads its parts by
 * walking fixed child positions. The expected child order is an identifier, a column-expression
 * node whose own first child, if present, is the computed expression, then a data type for data
 * columns, then an arguments node holding options and constraints. CheckStructure enforces that
 * shape, and the accessors below assume it holds, so they should be relied on only after
 * validation passes. Most option properties scan the arguments node's children by token type.
 */
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
    public sealed class ColumnDefinition : Element
    {
        /// <summary>
        /// The base check runs first, and this node's own rules are inspected only when it returns
        /// null; any broken rule returns this node itself, otherwise the base result is returned.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            var val = base.CheckStructure();
            if (val == null)
            {
                if ((FirstChild == null) || (FirstChild.Type != StructureParserTokenTypes.Identifier))
                    return this; // must have an identifier
                if ((FirstChild.NextSibling == null) || (FirstChild.NextSibling.Type != StructureParserTokenTypes.ColumnExpression))
                    return this; // must have a grammar for
                if (FirstChild.NextSibling.NextSibling == null)
                    return this; // must be data type or expression
                // For example, a data column's children are Identifier, ColumnExpression with no
                // child, DataType, ColumnArguments; a computed column's are Identifier,
                // ColumnExpression holding the expression, ColumnArguments.
                if (FirstChild.NextSibling.NextSibling.Type == StructureParserTokenTypes.DataType)
                {
                    // the data expression is hiding behind an old grammar element
                    if (ColumnType != ColumnType.Data)
                        return this;
                    if ((FirstChild.NextSibling.NextSibling.NextSibling == null) || (FirstChild.NextSibling.NextSibling.NextSibling.Type != StructureParserTokenTypes.ColumnArguments))
                        return this; // must have an end grammar
                }
                else
                {
                    if (FirstChild.NextSibling.NextSibling.Type != StructureParserTokenTypes.ColumnArguments)
                        return this; // must be end grammar

                    if (ColumnType != ColumnType.Computed)
                        return this; // if it was a datatype it would be behind that old grammar element ^^
                }
                // This cross-checks the typed accessors: DataType uses an as-cast, so it is null
                // unless the third child really is a DataType.DataType instance, even when its
                // token type matched.
                switch (ColumnType)
                {
                    case ColumnType.Data:
                        // can only have a data type, not a computed expression
                        if ((DataType == null) || (ComputedExpression != null))
                            return this;
                        break;
                    case ColumnType.Computed:
                        // can only have a computed expression, not a data type
                        if ((DataType != null) || (ComputedExpression == null))
                            return this;
                        break;
                    default:
                        return this; // something really weird is going on!
                }
                // Default also returns null when two DEFAULT constraints exist, so duplicates pass
                // this rule as well as absence does.
                if ((Default != null) && (Default.ConstraintType != ConstraintType.Default))
                    return this; // if it has one then it has to be the right kind!
            }
            return val;
        }

        /// <summary>
        /// Decided only by whether the column-expression node has a child, so this yields only Data
        /// or Computed.
        /// </summary>
        public ColumnType ColumnType => FirstChild.NextSibling.FirstChild != null ? ColumnType.Computed : ColumnType.Data;

        public string ColumnName => Name.RemoveQuotesFromIdentifier(FirstChild.GetText());

        /// <summary>
        /// Null for a computed column, whose third child is the arguments node.
        /// </summary>
        public DataType.DataType DataType => FirstChild.NextSibling.NextSibling as DataType.DataType;

        /// <summary>
        /// Null for a data column; a non-null child that is not an Expression makes this cast
        /// throw.
        /// </summary>
        public Expression ComputedExpression => (Expression) FirstChild.NextSibling.FirstChild;

        /// <summary>
        /// Returns null with no COLLATE, the unquoted name for exactly one, and an empty string for
        /// two or more, since an empty result is non-null and is kept by later matches.
        /// </summary>
        public string Collation {
            get {
                string result = null;
                foreach (var element in Arguments.GetChildren())
                    if (element.Type == StructureParserTokenTypes.CollateAs) {
                        if (result != null)
                            result = string.Empty;
                        else
                            result = Name.RemoveQuotesFromIdentifier(element.FirstChild.GetText());
                    }
                return result;
            }
        }

        /// <summary>
        /// This and the next three flags return true on the first argument child with the matching
        /// token type; repeats change nothing.
        /// </summary>
        public bool IsRowGuidCol {
            get {
                foreach (var element in Arguments.GetChildren())
                    if (element.Type == StructureParserTokenTypes.ROWGUIDCOL)
                        return true;
                return false;
            }
        }

        public bool Filestream {
            get {
                foreach (var element in Arguments.GetChildren())
                    if (element.Type == StructureParserTokenTypes.FILESTREAM)
                        return true;
                return false;
            }
        }

        public bool Sparse {
            get {
                foreach (var element in Arguments.GetChildren())
                    if (element.Type == StructureParserTokenTypes.SPARSE)
                        return true;
                return false;
            }
        }

        public bool ColumnSet {
            get {
                foreach (var element in Arguments.GetChildren())
                    if (element.Type == StructureParserTokenTypes.ColumnSet)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Data columns have the data type between the expression node and the arguments, so their
        /// arguments are the fourth child; computed columns have them third. The default branch
        /// cannot be reached because ColumnType yields only two values.
        /// </summary>
        Element Arguments {
            get {
                switch (ColumnType) {
                    case ColumnType.Data:
                        return FirstChild.NextSibling.NextSibling.NextSibling;
                    case ColumnType.Computed:
                        return FirstChild.NextSibling.NextSibling;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Keeps only Constraint nodes marked as column constraints and builds a new list on every
        /// call, so each constraint property below rescans the arguments. Null when Arguments is
        /// null.
        /// </summary>
        public System.Collections.Generic.ICollection<Constraint> Constraints {
            get {
                return Arguments?.GetChildren().OfType<Constraint>().Where(c => c.IsColumnConstraint).ToList();
            }
        }

        /// <summary>
        /// One DEFAULT constraint is returned; two or more return null, the same as none.
        /// </summary>
        public Constraint Default {
            get {
                Constraint result = null;
                foreach (var constraint in Constraints)
                    switch (constraint.ConstraintType) {
                        case ConstraintType.Default:
                            if (result != null)
                                return null;
                            result = constraint;
                            break;
                    }
                return result;
            }
        }

        /// <summary>
        /// Same rule as Default: a duplicate IDENTITY makes the result null.
        /// </summary>
        public Constraint Identity {
            get {
                Constraint result = null;
                foreach (var constraint in Constraints)
                    switch (constraint.ConstraintType) {
                        case ConstraintType.Identity:
                            if (result != null)
                                return null;
                            result = constraint;
                            break;
                    }
                return result;
            }
        }

        /// <summary>
        /// True as soon as any PERSISTED constraint is seen.
        /// </summary>
        public bool Persisted {
            get {
                foreach (var constraint in Constraints)
                    switch (constraint.ConstraintType) {
                        case ConstraintType.Persisted:
                            return true;
                    }
                return false;
            }
        }

        /// <summary>
        /// Combines NULL and NOT NULL constraints: NOT NULL twice stays NotNull because an equal
        /// value is skipped; NOT NULL then NULL gives Ambiguous, and a later differing value keeps
        /// it Ambiguous.
        /// </summary>
        public Tables.Nullability Nullability {
            get {
                var result = Tables.Nullability.NotSpecified;
                foreach (var constraint in Constraints)
                {
                    var nullability = Tables.Nullability.NotSpecified;
                    switch (constraint.ConstraintType)
                    {
                        case ConstraintType.NotNull:
                            nullability = Tables.Nullability.NotNull;
                            break;
                        case ConstraintType.Null:
                            nullability = Tables.Nullability.Null;
                            break;
                        default:
                            // not a nullability contraint!
                            continue;
                    }
                    if (nullability != Tables.Nullability.NotSpecified && nullability != result) {
                        if (result != Tables.Nullability.NotSpecified)
                            result = Tables.Nullability.Ambiguous;
                        else
                            result = nullability;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Null with no inline index; SingleOrDefault throws if more than one Index child exists.
        /// </summary>
        public Index InlineIndex => Arguments.GetChildren().OfType<Index>().SingleOrDefault();

        public string DataMaskingFunction
        {
            get
            {
                // Takes the first masking-function child and returns the string value of its first
                // child, which must be a Constant or the cast throws.
                var maskingFunction = Arguments.GetChildren().FirstOrDefault(x => x.Type == StructureParserTokenTypes.DataMaskingFunction);
                return maskingFunction == null ? null : ((Constant) maskingFunction.FirstChild).StringValue;
            }
        }

        public GeneratedAlways GeneratedAlways
        {
            get
            {
                // SingleOrDefault throws if two generated-always children exist.
                var generatedAlways = Arguments?.GetChildren().SingleOrDefault(a => a.Type == StructureParserTokenTypes.GenerateAlwaysAsRow);
                // The node's text is compared case-insensitively: "end" gives AsRowEnd, "start"
                // gives AsRowStart, and any other text or a missing node gives None.
                switch (generatedAlways?.GetText())
                {
                    case string s when "end".Equals(s, System.StringComparison.OrdinalIgnoreCase):
                        return GeneratedAlways.AsRowEnd;
                    case string s when "start".Equals(s, System.StringComparison.OrdinalIgnoreCase):
                        return GeneratedAlways.AsRowStart;
                    default:
                        return GeneratedAlways.None;
                }
            }
        }

        /// <summary>
        /// True only when the generated-always node exists and has a HIDDEN child; comparing the
        /// nullable result with true turns a missing node into false.
        /// </summary>
        public bool Hidden
            => Arguments?.GetChildren().SingleOrDefault(a => a.Type == StructureParserTokenTypes.GenerateAlwaysAsRow)?.GetChildren().Any(a => a.Type == StructureParserTokenTypes.HIDDEN) == true;
    }
}
