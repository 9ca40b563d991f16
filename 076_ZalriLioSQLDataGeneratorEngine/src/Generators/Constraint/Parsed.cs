/*
 * Derives data-generation settings for one column from the check constraints of its table. Each
 * applicable constraint's text is parsed into an antlr AST. The AST is translated into an Alt, a
 * set of alternative Terms, where each Term pairs a column with value sets that must all hold.
 * Constraints are ANDed together by distributing over their alternatives, and IS NULL alternatives
 * are then dropped. From the result the code reads a not-null flag, min/max bounds or a base
 * column, or a regular expression. Anything not understood raises
 * IncomprehensibleConstraintException, which callers catch to skip or loosen the affected part.
 * Range, SpecificValue and Term carry the bounds and column/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    /// <summary>
    /// Static translator from check-constraint text to generator property dictionaries; every
    /// member is static and works on AST nodes and Alt/Term/ValueSet values.
    /// </summary>
    internal class Parsed
    {
        protected Parsed()
        {
        }

        /// <summary>
        /// Returns an empty dictionary when no constraint applies or any applicable constraint
        /// cannot be parsed, so a caller always gets a usable, possibly empty, map. Keys it may set
        /// are NullsAllowed, Expression, MinValue, MaxValue, UseColumnOffset and BaseColumn.
        /// </summary>
        public static IDictionary<string, object> ConstraintProperties(GeneratorParameters parameters)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();

            Alt alt;
            // FieldToAlt lets the exception from any single applicable constraint escape, so one
            // unreadable constraint makes the whole column fall back to no properties.
            try
            {
                alt = FieldToAlt(parameters);
            }
            catch (IncomprehensibleConstraintException)
            {
                return res;
            }
            if (alt == null)
            {
                return res;
            }

            Column col = new Column(parameters.Field.Name, parameters.IsCaseSensitive());

            try
            {
                // NullsAllowed is recorded only when it is false; a true result adds nothing, so
                // an absent key means no NOT NULL was found. An unreadable shape (several
                // alternatives, or another column) just skips this key.
                bool nulls = AltNullsAllowed(alt, col);
                if(!nulls)
                {
                    res.Add("NullsAllowed", nulls);
                }
            }
            catch (IncomprehensibleConstraintException)
            {
            }

            // String columns are only described by a pattern; numeric, decimal and date columns
            // try a range first and fall back to a pattern when the constraint is not a single
            // range on this column.
            if (parameters.IsStringField())
            {
                AddREExpression(res, alt, col);
            }
            else
            {
                try
                {
                    Range range = AltToRange(alt, col);

                    if (range.HasFrom)
                    {
                        object from = range.From;
                        // An exclusive lower bound is stepped up by one unit so MinValue is always
                        // inclusive: X > 10 gives From 10, excluded, AdjustValue adds 1, MinValue
                        // 11. Included bounds still pass through with step 0, which turns a date
                        // string on a DateTime column into a DateTime.
                        from = AdjustValue(from, (range.FromIncluded ? 0 : 1), parameters);
                        // A bound still held as a string here comes from a column-to-column
                        // relation (or a string literal on a non-date column); it is treated as
                        // the name of another column and recorded only when the table finds a
                        // field by that name, otherwise nothing is added.
                        if(from is string)
                        {
                            string fromString = (string)from;
                            // Check that "string" is in fact the name of another column
                            if (parameters.Table.Fields[fromString] != null)
                            {
                                res.Add("UseColumnOffset", true);
                                res.Add("BaseColumn", fromString);
                            }
                        }
                        else
                        {
                            res.Add("MinValue", from);
                            // A date lower bound with no upper bound gets a MaxValue one year
                            // later so the generator has a finite window; when HasTo is true this
                            // is skipped, so MaxValue is never added twice.
                            if(from is DateTime && !range.HasTo)
                            {
                                DateTime fromDate = (DateTime)from;
                                res.Add("MaxValue", fromDate.AddYears(1));
                            }
                        }
                    }
                    if (range.HasTo)
                    {
                        object to = range.To;
                        // Only an exclusive upper bound is adjusted: X < 10 gives MaxValue 9. An
                        // included upper date bound is left as it came, so it can stay a string
                        // while MinValue is a DateTime.
                        if (!range.ToIncluded)
                        {
                            to = AdjustValue(to, -1, parameters);
                        }
                        res.Add("MaxValue", to);
                    }
                }
                catch (IncomprehensibleConstraintException)
                {
                    // AltToRange refused the shape, for example several alternatives like X = 1 OR
                    // X = 2, so a regex of the alternatives is tried instead.
                    AddREExpression(res, alt, col);
                }
            }
            return res;
        }

        /// <summary>
        /// Prefixes a backslash to each character of the set shown so the text matches literally
        /// inside a regex alternative: "a.b" becomes "a\.b", "x+y" becomes "x\+y". Other characters
        /// are copied unchanged; an empty input gives an empty string.
        /// </summary>
        public static string Escape(string leaf)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in leaf)
            {
                if (".^${[](|)*+?\\".Contains(c.ToString()))
                {
                    sb.Append('\\');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses the text as a search condition with the factory's parse stream and returns the
        /// root node, which FromSearchCondition expects to be TRUTHVALUE.
        /// </summary>
        internal static antlr.collections.AST StringToAST(string constraintText)
        {
            var parser = (ZalriLio.DalbeBex.ASTParser.StructureParser)StandardFactory.CreateParseStream(constraintText, LexerOptions.Defaults);
            parser.searchCondition();
            return parser.getAST();
        }

        /// <summary>
        /// Public-facing entry to the same translation ConstraintToAlt uses, for a caller that
        /// already holds a parsed AST.
        /// </summary>
        internal static Alt GetGenIdea(antlr.collections.AST searchCondition, GeneratorParameters parameters)
        {
            return FromSearchCondition(searchCondition, parameters);
        }

        /// <summary>
        /// Dispatches on node type: boolean connectives and null tests have their own builders,
        /// while all listed comparison operators go through FromRelation. Any other node type, such
        /// as NOT or IN, raises the exception, which FromAND may swallow for one side.
        /// </summary>
        static Alt FromCond(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            Alt alt;
            switch ((SQLParserNodeType)ast.Type)
            {
                case SQLParserNodeType.OR:
                    alt = FromOR(ast, parameters);
                    break;
                case SQLParserNodeType.AND:
                    alt = FromAND(ast, parameters);
                    break;
                case SQLParserNodeType.IS_NULL:
                    alt = FromIsNull(ast, parameters);
                    break;
                case SQLParserNodeType.IS_NOT_NULL:
                    alt = FromIsNotNull(ast, parameters);
                    break;
                case SQLParserNodeType.EQ:
                case SQLParserNodeType.LT:
                case SQLParserNodeType.LE:
                case SQLParserNodeType.BETWEEN:
                case SQLParserNodeType.LIKE:
                case SQLParserNodeType.GTorEQ:
                case SQLParserNodeType.GT:
                    alt = FromRelation(ast, parameters);
                    break;
                default:
                    throw new IncomprehensibleConstraintException("Unrecognized condition type {0}", ast.Type);
            }
            return alt;
        }

        /// <summary>
        /// Splits a two-operand relation into the constrained column and a literal, rewriting type
        /// so the column always reads as the left operand. Exactly two children are required via
        /// Decon2. type is ref because callers must switch on the rewritten operator, not the
        /// original.
        /// </summary>
        static void VarExpFromRelation(antlr.collections.AST ast, GeneratorParameters parameters, ref int type, out Column var, out Literal value)
        {
            antlr.collections.AST arg0, arg1;
            Decon2(ast, ast.Type, out arg0, out arg1);
            Atom atom0 = FromExp(arg0, parameters);
            Atom atom1 = FromExp(arg1, parameters);
            // Column against column is reduced to "var > other column name": A >= B keeps GTorEQ
            // with value "B"; A < B becomes var B, GT, value "A". Equality or other operators
            // between two columns are rejected.
            if(atom0 is Column)
            {
                var = (Column)atom0;
                if(atom1 is Column)
                {
                    Column otherColumn = (Column)atom1;
                    switch (type)
                    {
                        case (int)SQLParserNodeType.GTorEQ:
                        case (int)SQLParserNodeType.GT:
                            value = new Literal(otherColumn.Name);
                            return;
                        case (int)SQLParserNodeType.LE:
                        case (int)SQLParserNodeType.LT:
                            type = (int)SQLParserNodeType.GT;
                            value = new Literal(var.Name);
                            var = otherColumn;
                            return;
                        default:
                            throw new IncomprehensibleConstraintException("Can't cope with relationships between columns");
                    }
                }
                else
                {
                    // Moves the non-column operand into atom0 so the literal handling below reads
                    // one variable for both operand orders.
                    atom0 = atom1;
                }
            }
            else if(atom1 is Column)
            {
                // atom1 is the Column, atom0 is something else
                var = (Column)atom1;
                // The column was on the right, so the operator is mirrored: 5 < X becomes X > 5
                // (LT becomes GT), while EQ is symmetric and stays.
                type = SwapType(type);
            }
            else 
            {
                throw new IncomprehensibleConstraintException("No column in relation");
            }

            if (atom0 is Literal)
            {
                value = (Literal)atom0;
            }
            else if(atom0 is GetDateOffset)
            {
                GetDateOffset getDateOffset = (GetDateOffset)atom0; 
                // A date expression relative to now becomes a concrete literal: lower limit for a
                // lower bound (>, >=), upper limit for every other operator, including equality.
                switch(type)
                {
                    case (int)SQLParserNodeType.GTorEQ:
                    case (int)SQLParserNodeType.GT:
                        value = getDateOffset.LowerLimit();
                        break;
                    case (int)SQLParserNodeType.LE:
                    case (int)SQLParserNodeType.LT:
                    default:
                        value = getDateOffset.UpperLimit();
                        break;
                }
            }
            else
            {
                throw new IncomprehensibleConstraintException("Don't understand relation");
            }
        }

        /// <summary>
        /// Mirrors a comparison for swapped operands; operators without a mirror (EQ, LIKE,
        /// BETWEEN) are returned unchanged.
        /// </summary>
        private static int SwapType(int type)
        {
            switch (type)
            {
                case (int)SQLParserNodeType.GT:
                    return (int)SQLParserNodeType.LT;
                case (int)SQLParserNodeType.LT:
                    return (int)SQLParserNodeType.GT;
                case (int)SQLParserNodeType.GTorEQ:
                    return (int)SQLParserNodeType.LE;
                case (int)SQLParserNodeType.LE:
                    return (int)SQLParserNodeType.GTorEQ;
                default:
                    return type;
            }
        }

        /// <summary>
        /// Only a TRUTHVALUE root is accepted, and only its first child is translated; any other
        /// root raises the exception.
        /// </summary>
        private static Alt FromSearchCondition(antlr.collections.AST searchCondition, GeneratorParameters parameters)
        {
            switch ((SQLParserNodeType)searchCondition.Type)
            {
                case SQLParserNodeType.TRUTHVALUE:
                    return FromCond(searchCondition.getFirstChild(), parameters);
                default:
                    throw new IncomprehensibleConstraintException();
            }
        }

        /// <summary>
        /// AND is forgiving: a side that cannot be understood is dropped and the other side is used
        /// alone, which loosens the constraint rather than rejecting it. Only when both sides fail
        /// does the second side's exception propagate.
        /// </summary>
        private static Alt FromAND(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            antlr.collections.AST ast0, ast1;
            // will throw if ast is malformed
            Decon2(ast, (int)SQLParserNodeType.AND, out ast0, out ast1);
            Alt alt0 = null;
            try
            {
                alt0 = FromCond(ast0, parameters);
            }
            catch (IncomprehensibleConstraintException) 
            { 
                // couldn't be parsed successfully, ignore
            }
            Alt alt1 = null;
            try
            {
                alt1 = FromCond(ast1, parameters);
            }
            catch (IncomprehensibleConstraintException)
            {
                if (alt0 == null)
                {
                    throw;
                }
            }
            if(alt0 == null)
            {
                return alt1;
            }
            if(alt1 == null)
            {
                return alt0;
            }
            return AND(alt0, alt1);
        }

        /// <summary>
        /// Unlike AND, OR has no fallback: if either side fails the exception propagates, since
        /// dropping an alternative would narrow the allowed values. The result just lists both
        /// sides' terms, each one an alternative.
        /// </summary>
        private static Alt FromOR(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            antlr.collections.AST ast0 = ast.getFirstChild();
            antlr.collections.AST ast1 = ast0.getNextSibling();
            Alt alt0 = FromCond(ast0, parameters);
            Alt alt1 = FromCond(ast1, parameters);
            return new Alt(IterUtil.Concat(alt0.Terms, alt1.Terms));
        }

        /// <summary>
        /// Turns one comparison into a single-alternative Alt on the normalized column: EQ gives a
        /// point value, GT/GTorEQ an exclusive/inclusive lower bound, LT/LE an upper bound, and
        /// LIKE a pattern built from the literal's text. The switch uses type as rewritten by
        /// VarExpFromRelation.
        /// </summary>
        private static Alt FromRelation(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            int type = ast.Type;
            Column var;
            Literal value;
            VarExpFromRelation(ast, parameters, ref type, out var, out value);
            switch(type)
            {
                case (int)SQLParserNodeType.EQ:
                    return new Alt(new Term(var, new SpecificValue(value.Value)));
                case (int)SQLParserNodeType.GT:
                    return new Alt(new Term(var, new Min(value.Value, false)));
                case (int)SQLParserNodeType.LT:
                    return new Alt(new Term(var, new Max(value.Value, false)));
                case (int)SQLParserNodeType.GTorEQ:
                    return new Alt(new Term(var, new Min(value.Value, true)));
                case (int)SQLParserNodeType.LE:
                    return new Alt(new Term(var, new Max(value.Value, true)));
                case (int)SQLParserNodeType.BETWEEN:
                    return new Alt(new Term(var, new Min(value.Value, false)), new Term(var, new Max(value.Value, false)));
                case (int)SQLParserNodeType.LIKE:
                    return new Alt(new Term(var, new LikeValue((string)value.Value)));
                default:
                    throw new IncomprehensibleConstraintException("Unrecognized relation type {0}", ast.Type);
            }
        }

        /// <summary>
        /// Reduces an operand to a Column, a Literal or a GetDateOffset. EXPRWITHPARAM must wrap
        /// exactly one child and is unwrapped recursively; signed and plain literals go to
        /// FromConst.
        /// </summary>
        static Atom FromExp(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            Atom atom;
            switch ((SQLParserNodeType)ast.Type)
            {
                case SQLParserNodeType.EXPRWITHPARAM:
                    antlr.collections.AST child;
                    Decon1(ast, ast.Type, out child);
                    atom = FromExp(child, parameters);
                    break;
                case SQLParserNodeType.USERDEFFUNC:
                    atom = FromFunction(ast, parameters);
                    break;
                case SQLParserNodeType.CNAME:
                    atom = FromColumn(ast, parameters);
                    break;
                case SQLParserNodeType.UNARYPLUS:
                case SQLParserNodeType.UNARYMINUS:
                case SQLParserNodeType.INT_LIT:
                case SQLParserNodeType.EXACTNUM_LIT:
                case SQLParserNodeType.ASCII_STR_LIT:
                    atom = FromConst(ast);
                    break;
                default:
                    throw new IncomprehensibleConstraintException("Don't understand expression of type {0}", ast.Type);
            }

            return atom;
        }

        /// <summary>
        /// Peels any number of unary signs before the literal, flipping the sign for each minus: -
        /// -5 yields 5 and -(+3) yields -3. Exact numerics try SqlDecimal first and fall back to
        /// double when that fails. The outer catch turns every failure, including wrong casts, into
        /// IncomprehensibleConstraintException carrying the node text.
        /// </summary>
        static Atom FromConst(antlr.collections.AST ast)
        {
            bool isNegative = false;
            while (true)
            {
                try
                {
                    switch ((SQLParserNodeType)ast.Type)
                    {
                        case SQLParserNodeType.UNARYPLUS:
                            Decon1(ast, (int)SQLParserNodeType.UNARYPLUS, out ast);
                            break;
                        case SQLParserNodeType.UNARYMINUS:
                            Decon1(ast, (int)SQLParserNodeType.UNARYMINUS, out ast);
                            isNegative = !(isNegative);
                            break;
                        case SQLParserNodeType.INT_LIT:
                            long longValue = ((Constant)ast).LongValue;
                            return new Literal(isNegative ? -longValue : longValue);
                        case SQLParserNodeType.EXACTNUM_LIT:
                            Constant constant = (Constant)ast;
                            try
                            {
                                System.Data.SqlTypes.SqlDecimal decimalValue = constant.SqlDecimalValue;
                                return new Literal(isNegative ? -decimalValue : decimalValue);
                            }
                            catch
                            {
                                double floatValue = constant.DoubleValue;
                                return new Literal(isNegative ? -floatValue : floatValue);
                            }
                        case SQLParserNodeType.ASCII_STR_LIT:
                            return new Literal(((Constant)ast).StringValue);
                        default:
                            throw new IncomprehensibleConstraintException();
                    }
                }
                catch
                {
                    throw new IncomprehensibleConstraintException("Can't parse literal: {0}", ast.ToString());
                }
            }
        }

        /// <summary>
        /// Expects a USERDEFFUNC node with a name child (FID wrapping one identifier) and an ARGS
        /// child. Names are compared upper-cased, so getdate and GETDATE are the same.
        /// </summary>
        static Atom FromFunction(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            antlr.collections.AST funName, funArgs;
            Decon2(ast, (int)SQLParserNodeType.USERDEFFUNC, out funName, out funArgs);
            antlr.collections.AST ident;
            Decon1(funName, (int)SQLParserNodeType.FID, out ident);
            string fun = ident.getText().ToUpperInvariant();
            // UPPER(col) and LOWER(col) are treated as the column itself, so the case function is
            // ignored when building bounds; a non-column argument is rejected.
            if (fun.Equals("UPPER") || fun.Equals("LOWER"))
            {
                antlr.collections.AST arg;
                Decon1(funArgs, (int)SQLParserNodeType.ARGS, out arg);
                Atom sourceCol = FromExp(arg, parameters);
                if (sourceCol is Column)
                {
                    return sourceCol;
                }
                else
                {
                    throw new IncomprehensibleConstraintException("Don't understand args of function {0}", fun);
                }
            }
            else if (fun.Equals("GETDATE"))
            {
                // GETDATE takes no arguments; it yields a day-based offset of zero from the
                // current time, kept symbolic so VarExpFromRelation can pick its lower or upper
                // limit.
                Decon0(funArgs, (int)SQLParserNodeType.ARGS);
                return new GetDateOffset("day", 0);
            }
            else if (fun.Equals("DATEADD"))
            {
                antlr.collections.AST arg0, arg1, arg2;
                Decon3(funArgs, (int)SQLParserNodeType.ARGS, out arg0, out arg1, out arg2);
                Atom atom0 = FromExp(arg0, parameters);
                Atom atom1 = FromExp(arg1, parameters);
                Atom atom2 = FromExp(arg2, parameters);
                // The interval argument is read through FromExp, so a bare word like month arrives
                // as a Column whose name is used lower-cased. The offset is used only when it is
                // an integer literal; otherwise interval stays "day" and offset 0.
                string interval = "day";
                long offset = 0;
                DateTime date = DateTime.Now;
                if (atom1 is Literal)
                {
                    object value = ((Literal)atom1).Value;
                    if (value is long)
                    {
                        offset = (long)value;
                    }
                }
                if (atom0 is Column)
                {
                    interval = ((Column)atom0).Name.ToLowerInvariant();
                }
                if (atom2 is Literal)
                {
                    // If the base date cannot be read, date stays at DateTime.Now.
                    DateTime parsedDate;
                    if (DateTime.TryParse(((Literal)atom2).Value.ToString(), out parsedDate))
                    {
                        date = parsedDate;
                    }
                }
                else if (atom2 is GetDateOffset)
                {
                    // A GETDATE-based base stays symbolic: DATEADD(month, -1, GETDATE()) gives the
                    // zero offset with AddOffset("month", -1) applied, instead of a fixed date.
                    return ((GetDateOffset)atom2).AddOffset(interval, offset);
                }
                // A literal or unreadable base is resolved now, and the result is returned as a
                // string formatted with the current culture, which AdjustValue parses back later.
                date = GetDateOffset.DateAdd(interval, offset, date);
                return new Literal(date.ToString());
            }
            else
            {
                throw new IncomprehensibleConstraintException("Don't understand function {0}", fun);
            }
        }

        /// <summary>
        /// A CNAME node must have a ColumnNameNode first child; the name is the text of that node's
        /// first child, and the column takes the field's case-sensitivity setting.
        /// </summary>
        static Column FromColumn(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            antlr.collections.AST arg = ast.getFirstChild();
            switch ((SQLParserNodeType)arg.Type)
            {
                case SQLParserNodeType.ColumnNameNode:
                    return new Column(FromColumnName(arg), parameters.IsCaseSensitive());
                default:
                    throw new IncomprehensibleConstraintException();
            }
        }

        static string FromColumnName(antlr.collections.AST ast)
        {
            return FromIdentifier(ast.getFirstChild());
        }

        static string FromIdentifier(antlr.collections.AST ast)
        {
            return ast.getText();
        }

        /// <summary>
        /// Only a column may be tested for null; the resulting term carries the Null value, which
        /// ReduceAlt later removes as an alternative.
        /// </summary>
        static Alt FromIsNull(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            Atom atom = FromExp(ast.getFirstChild(), parameters);
            if (atom is Column)
            {
                return new Alt(new Term((Column)atom, new Null()));
            }
            else
            {
                throw new IncomprehensibleConstraintException();
            }
        }

        static Alt FromIsNotNull(antlr.collections.AST ast, GeneratorParameters parameters)
        {
            Atom atom = FromExp(ast.getFirstChild(), parameters);
            if (atom is Column)
            {
                return new Alt(new Term((Column)atom, new NotNull()));
            }
            else
            {
                throw new IncomprehensibleConstraintException();
            }
        }

        /// <summary>
        /// Distributes AND over alternatives: m terms by n terms give m*n combined terms, e.g. (A1
        /// OR A2) AND B becomes (A1 AND B) OR (A2 AND B). AddRange enumerates the lazy Select at
        /// once, so failures surface here.
        /// </summary>
        private static Alt AND(Alt alt0, Alt alt1)
        {
            List<Term> terms = new List<Term>();
            foreach (var term0 in alt0.Terms)
            {
                terms.AddRange(alt1.Terms.Select(term1 => AndTerms(term0, term1)));
            }
            return new Alt(terms);
        }

        /// <summary>
        /// Two terms can only be combined on the same column; a pair on different columns raises
        /// the exception, so constraints that tie several columns together are not understood.
        /// </summary>
        static Term AndTerms(Term term0, Term term1)
        {
            if(term0.Column.Equals(term1.Column)) 
            {
                return new Term(term0.Column, CombineValues(IterUtil.Concat(term0.ValuesList, term1.ValuesList)));
            }
            else
            {
                throw new IncomprehensibleConstraintException("Can't cope with multiple columns");
            }
        }

        /// <summary>
        /// Folds all value sets of one term: null tests are tracked as flags and the others are
        /// intersected starting from Any. Null alone wins and drops any range; NotNull is kept
        /// beside the range, and the range is omitted when still Any. Because this is an iterator,
        /// the Null-and-NotNull exception fires when the Term constructor copies the sequence.
        /// </summary>
        private static IEnumerable<ValueSet> CombineValues(IEnumerable<ValueSet> valueList)
        {
            List<ValueSet> values = new List<ValueSet>(valueList);
            bool haveNull = false, haveNotNull = false;
            ValueSet accumulate = new Any();
            foreach (ValueSet val in values)
            {
                if (val is Null)
                {
                    haveNull = true;
                }
                else if (val is NotNull)
                {
                    haveNotNull = true;
                }
                else
                {
                    accumulate = CombineValues(accumulate, val);
                }
            }
            // Null takes the place of any range, and NotNull is kept beside it. A term that is
            // both cannot be satisfied, so it is treated as not understood.
            if(haveNull)
            {
                if(haveNotNull)
                {
                    throw new IncomprehensibleConstraintException("Can't be Null and not Null");
                }
                yield return new Null();
            }
            else if (haveNotNull)
            {
                yield return new NotNull();
                if (!(accumulate is Any))
                {
                    yield return accumulate;
                }
            }
            else
            {
                yield return accumulate;
            }
        }

        /// <summary>
        /// Pairwise intersection: Any is the identity and None absorbs, so Any with X is X and None
        /// with X is None. Two ranges defer to Range.And; any other pair, such as a LIKE with a
        /// range, cannot be combined and raises the exception.
        /// </summary>
        private static ValueSet CombineValues(ValueSet value0, ValueSet value1)
        {
            if (value0 is Any || value1 is None)
            {
                return value1;
            }
            else if (value1 is Any || value0 is None)
            {
                return value0;
            }
            else if (value0 is Range && value1 is Range)
            {
                return ((Range)value0).And((Range)value1);
            }
            else
            {
                throw new IncomprehensibleConstraintException("Combine values failed");
            }
        }

        /// <summary>
        /// Match0..Match3 check the node type and an exact child count; the Decon variants throw
        /// IncomprehensibleConstraintException when the shape differs, so malformed or unexpected
        /// ASTs are reported the same way as unsupported SQL.
        /// </summary>
        static void Decon0(antlr.collections.AST ast, int type)
        {
            if (!Match0(ast, type))
            {
                throw new IncomprehensibleConstraintException("Failed to deconstruct ast of type {0}", type);
            }
        }

        static bool Match0(antlr.collections.AST ast, int type)
        {
            if (ast.Type != type)
            {
                return false;
            }
            // A node with zero children matches only when it has no first child.
            return ast.getFirstChild() == null;
        }

        static void Decon1(antlr.collections.AST ast, int type, out antlr.collections.AST c0)
        {
            if(!Match1(ast, type, out c0))
            {
                throw new IncomprehensibleConstraintException("Failed to deconstruct ast of type {0}", type);
            }
        }

        static bool Match1(antlr.collections.AST ast, int type, out antlr.collections.AST c0)
        {
            c0 = null;
            if (ast.Type != type)
            {
                return false;
            }
            c0 = ast.getFirstChild();
            if (c0 == null)
            {
                return false;
            }
            // Exactly one child: a second sibling means the shape does not match.
            return c0.getNextSibling() == null;
        }

        private static void Decon2(antlr.collections.AST ast, int type, out antlr.collections.AST c0, out antlr.collections.AST c1)
        {
            if (!Match2(ast, type, out c0, out c1))
            {
                throw new IncomprehensibleConstraintException("Failed to deconstruct ast of type {0}", type);
            }
        }

        private static bool Match2(antlr.collections.AST ast, int type, out antlr.collections.AST c0, out antlr.collections.AST c1)
        {
            c1 = null;
            c0 = null;
            if (ast.Type != type)
            {
                return false;
            }
            c0 = ast.getFirstChild();
            if (c0 == null)
            {
                return false;
            }
            c1 = c0.getNextSibling();
            if (c1 == null)
            {
                return false;
            }
            // Exactly two children; a third sibling makes the match fail.
            return c1.getNextSibling() == null;
        }

        private static void Decon3(antlr.collections.AST ast, int type, out antlr.collections.AST c0, out antlr.collections.AST c1, out antlr.collections.AST c2)
        {
            if (!Match3(ast, type, out c0, out c1, out c2))
            {
                throw new IncomprehensibleConstraintException("Failed to deconstruct ast of type {0}", type);
            }
        }

        private static bool Match3(antlr.collections.AST ast, int type, out antlr.collections.AST c0, out antlr.collections.AST c1, out antlr.collections.AST c2)
        {
            c2 = null;
            c1 = null;
            c0 = null;
            if (ast.Type != type)
            {
                return false;
            }
            c0 = ast.getFirstChild();
            if (c0 == null)
            {
                return false;
            }
            c1 = c0.getNextSibling();
            if (c1 == null)
            {
                return false;
            }
            c2 = c1.getNextSibling();
            if (c2 == null)
            {
                return false;
            }
            // Exactly three children, as DATEADD's ARGS node requires.
            return c2.getNextSibling() == null;
        }

        /// <summary>
        /// Parses and translates one constraint; any parse or translation failure propagates to
        /// FieldToAlt's caller.
        /// </summary>
        private static Alt ConstraintToAlt(ZalriLio.DalbeBex.Engine.CheckConstraint constraint, GeneratorParameters parameters)
        {
            return Parsed.FromSearchCondition(StringToAST(constraint.Text), parameters);
        }

        /// <summary>
        /// Adds the Expression key only when a regex could be built; an unreadable shape leaves the
        /// dictionary as it was.
        /// </summary>
        private static void AddREExpression(Dictionary<string, object> dict, Alt alt, Column col)
        {
            try
            {
                string re = AltToRE(alt, col);
                dict.Add("Expression", re);
            }
            catch (IncomprehensibleConstraintException) 
            {
            }
        }

        /// <summary>
        /// Steps a bound by i units of the value's own precision, with i 0 (no step), 1 or -1.
        /// Doubles and unlisted types are returned unchanged.
        /// </summary>
        private static object AdjustValue(object val, int i, GeneratorParameters parameters)
        {
            if (val is long)
            {
                return (long)val + i;
            }
            else if (val is decimal)
            {
                decimal dval = (decimal)val;
                int scale = GetDecimalScale(dval);
                if (parameters.GetSqlType() == ZalriLio.DalbeBex.Engine.SqlType.Money)
                {
                    scale = (int)parameters.Field.Scale;
                }
                // For decimals the step is one unit in the last place: 2.50 with i = 1 has scale 2
                // and gives 2.51; with i = -1, new decimal(1, 0, 0, true, 2) is -0.01, giving
                // 2.49. Money columns use the field's declared scale instead of the written
                // digits.
                return i == 0 ? dval : dval + new decimal(1, 0, 0, i < 0, (byte)scale);
            }
            else if (val is double)
            {
                return val;
            }
            else if(val is string && parameters.GetSqlType() == ZalriLio.DalbeBex.Engine.SqlType.DateTime)
            {
                DateTime date;
                if(!DateTime.TryParse((string)val, out date))
                {
                    return val;
                }
                // A date at midnight is stepped by whole days, any other time by seconds; a string
                // that does not parse is returned as is.
                if(date.TimeOfDay.Ticks == 0)
                {
                    return date.AddDays(i);
                }
                else
                {
                    return date.AddSeconds(i);
                }
            }
            else
            {
                return val;
            }
        }

        /// <summary>
        /// Counts digits after the point in the invariant-culture text: 12.345 gives 3, 7 gives 0.
        /// The decimal text keeps trailing zeros, so 2.50 gives 2.
        /// </summary>
        private static int GetDecimalScale(decimal d)
        {
            string[]vals = d.ToString(CultureInfo.InvariantCulture).Split(new char[]{'.'});
            if (vals.Length != 2)
            {
                return 0;
            }
            else 
            {
                return vals[1].Length;
            }
        }

        /// <summary>
        /// Requires exactly one alternative and that it is on this column; the first Range value in
        /// it is returned. A term with no Range (only NotNull, say) yields FullRange.
        /// </summary>
        private static Range AltToRange(Alt alt, Column col)
        {
            var terms = alt.Terms;
            if (terms.Length != 1 || !terms[0].Column.Equals(col))
            {
                throw new IncomprehensibleConstraintException("Can't understand as range");
            }
            foreach (ValueSet value in terms[0].ValuesList)
            {
                if (value is Range)
                {
                    return value as Range;
                }
            }
            return new FullRange();
        }

        /// <summary>
        /// Builds one regex alternative per term on this column and joins them with "|": X = 'a.b'
        /// OR X = 'c' gives "a\.b|c". Terms on other columns are skipped; none matching raises the
        /// exception.
        /// </summary>
        private static string AltToRE(Alt alt, Column col)
        {
            IList<Term> matchingTerms = new List<Term>(GetMatchingTerms(alt.Terms, col));
            if (matchingTerms.Count == 0)
            {
                throw new IncomprehensibleConstraintException("Not suitable for RE");
            }
            return string.Join("|", IterUtil.ToArray(IterUtil.Map<string, Term>(matchingTerms, TermToRE)));
        }

        /// <summary>
        /// Needs the same single-alternative shape as AltToRange; returns false only when that term
        /// carries NotNull.
        /// </summary>
        private static bool AltNullsAllowed(Alt alt, Column col)
        {
            var terms = alt.Terms;
            if (terms.Length != 1 || !terms[0].Column.Equals(col))
            {
                throw new IncomprehensibleConstraintException("Can't understand whether Nulls Allowed");
            }
            foreach (ValueSet value in terms[0].ValuesList)
            {
                if (value is NotNull)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects every check constraint that applies to the field and ANDs them together,
        /// returning null when none apply. The condition groups as (empty field list and name found
        /// in text) or (field in the list).
        /// </summary>
        private static Alt FieldToAlt(GeneratorParameters parameters)
        {
            ZalriLio.DalbeBex.Engine.IField field = parameters.Field;
            Alt resAlt = null;
            foreach (ZalriLio.DalbeBex.Engine.CheckConstraint cons in parameters.Table.CheckConstraints)
            {
                ZalriLio.DalbeBex.Engine.Fields fields = cons.Fields;
                // A constraint applies when its field list contains this field. When the list is
                // empty, it applies when its text contains the field name as a whole word, so a
                // name inside a longer name does not match.
                if(fields.Count == 0 && Regex.IsMatch(cons.Text, @"(?<!\w)" + Regex.Escape(field.Name) + @"(?!\w)") || isIn<ZalriLio.DalbeBex.Engine.IField>(field, fields))
                {
                    if(resAlt == null)
                    {
                        resAlt = ConstraintToAlt(cons, parameters);
                    }
                    else
                    {
                        resAlt = AND(resAlt, ConstraintToAlt(cons, parameters));
                    }
                }
            }
            if(resAlt != null) 
            {
                // ReduceAlt runs after all constraints are combined, so IS NULL alternatives are
                // removed only from the final result.
                resAlt = ReduceAlt(resAlt);
            }
            return  resAlt;
        }

        /// <summary>
        /// Membership uses the sequence's Contains with default equality for T.
        /// </summary>
        private static bool isIn<T>(T member, IEnumerable<T> list)
        {
            return list.Contains(member);
        }

        /// <summary>
        /// Drops alternatives whose only value is Null: CHECK (X IS NULL OR X &gt; 5) leaves just X
        /// &gt; 5, which then reads as a single range. If every alternative is a bare Null, the
        /// result has no terms and the range and null checks reject it.
        /// </summary>
        private static Alt ReduceAlt(Alt alt)
        {
            List<Term> resTerms = new List<Term>();
            foreach (var term in alt.Terms)
            {
                if(term.ValuesList.Length != 1 || !(term.ValuesList[0] is Null))
                {
                    resTerms.Add(term);
                }
            }
            return new Alt(resTerms);
        }

        /// <summary>
        /// Filtering relies on Column.Equals, so whether names match case-insensitively depends on
        /// the case-sensitivity flag given to each Column.
        /// </summary>
        private static IEnumerable<Term> GetMatchingTerms(IEnumerable<Term> terms, Column col)
        {
            return terms.Where(term => term.Column.Equals(col));
        }

        /// <summary>
        /// Only a term with a single value can become a regex: a LIKE contributes its own regex and
        /// a point value its escaped text. A term that also carries NotNull, or any range, raises
        /// the exception.
        /// </summary>
        private static string TermToRE(Term term)
        {
            if (term.ValuesList.Length != 1)
            {
                throw new IncomprehensibleConstraintException("Constraint Term too complex for RE");
            }
            ValueSet value = term.ValuesList[0];
            if(value is LikeValue)
            {
                return ((LikeValue)value).Regexp;
            }
            else if(value is SpecificValue)
            {
                return Escape(((SpecificValue)value).Value.ToString());
            }
            else
            {
                throw new IncomprehensibleConstraintException("Constraint ValueSet too complex for RE");
            }
        }
    }

    // range of values bracketed on either end, which are inclusive or exclusive.
    // ( like ) X <~20
    // ( like ) X [2,] [>
    // ( like ) X [2,30] ]23,34]
    internal abstract class Range : ValueSet
    {
        public abstract IComparable From { get; }
        public abstract IComparable To { get; }

        public abstract bool FromIncluded { get; }
        public abstract bool ToIncluded { get; }

        public abstract bool HasFrom { get; }
        public abstract bool HasTo { get; }

        /// <summary>
        /// Checks both ends separately. A CompareTo that throws ArgumentException, e.g. for
        /// mismatched types, counts as -1 (below), which rejects on a lower bound but passes an
        /// upper bound. With From 5 excluded, value 5 gives comp 0, which is less than 1, so it is
        /// rejected; with To 5 included, 5 gives 0, not above 0, so it is accepted.
        /// </summary>
        public bool Contains(IComparable value)
        {
            int comp;
            try
            {
                comp = value.CompareTo(From);
            }
            catch (ArgumentException)
            {
                comp = -1;
            }
            if(HasFrom)
            {
                if (comp < (FromIncluded ? 0 : 1))
                {
                    return false;
                }
            }
            try
            {
                comp = value.CompareTo(To);
            }
            catch (ArgumentException)
            {
                comp = -1;
            }
            if(HasTo)
            {
                if (comp > (ToIncluded ? 0 : -1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Intersects this range with another; each subclass decides how the two bounds combine.
        /// </summary>
        public abstract Range And(Range range);

        /// <summary>
        /// Shows the bounds in interval form, "*" for a missing end: a range above 5 exclusive with
        /// no upper end prints as "(5,*)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1},{2}{3}",
                FromIncluded ? "[" : "(",
                HasFrom ? From : "*",
                HasTo ? To : "*",
                ToIncluded ? "]" : ")");
        }

        /// <summary>
        /// Combines two values in a comparable way, so that the order of the values doesn't matter.
        /// </summary>
        protected static void Min(out IComparable min, out bool minIncluded, IComparable a, bool aIncluded, IComparable b, bool bIncluded)
        {
            // Keeps the smaller bound; on a tie the result is exclusive if either input is
            // exclusive. When b is included a wins ties, when b is excluded b wins. Incomparable
            // values count as a < b, so a is chosen.
            int comp;
            try
            {
                comp = a.CompareTo(b);
            }
            catch (ArgumentException)
            {
                comp = -1;
            }
            if (comp < (bIncluded ? 1 : 0))
            {
                min = a;
                minIncluded = aIncluded;
            }
            else
            {
                min = b;
                minIncluded = bIncluded;
            }
        }

        /// <summary>
        /// Combines two values in a comparable way, so that the order of the values doesn't matter.
        /// </summary>
        protected static void Max(out IComparable max, out bool maxIncluded, IComparable a, bool aIncluded, IComparable b, bool bIncluded)
        {
            // Keeps the larger bound, with the same tie rule: the exclusive flag prevails, and
            // incomparable values again select a.
            int comp;
            try
            {
                comp = a.CompareTo(b);
            }
            catch (ArgumentException)
            {
                comp = -1;
            }
            if (comp > (bIncluded ? -1 : 0))
            {
                max = a;
                maxIncluded = aIncluded;
            }
            else
            {
                max = b;
                maxIncluded = bIncluded;
            }
        }
    }

    // Specific Value
    // (X = abc)
    internal class SpecificValue : Range
    {
        /// <summary>
        /// A point value represented as a range whose both ends are the value and are included, so
        /// Contains and the generic bound code treat it uniformly.
        /// </summary>
        public SpecificValue(System.IComparable value)
        {
            Value = value;
        }

        public override IComparable From
        {
            get { return Value; }
        }
        public override IComparable To
        {
            get { return Value; }
        }

        public IComparable Value { get; private set; }

        public override bool FromIncluded
        {
            get { return true; }
        }

        public override bool ToIncluded
        {
            get { return true; }
        }

        public override bool HasFrom
        {
            get { return true; }
        }

        public override bool HasTo
        {
            get { return true; }
        }

        /// <summary>
        /// The intersection with a point is the point itself when the other range contains it, else
        /// NoValue: [5] with (3,*) stays [5], while [5] with (*,5) becomes NoValue.
        /// </summary>
        public override Range And(Range other)
        {
            if(other.Contains(Value))
            {
                return this;
            }
            else
            {
                return new NoValue();
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}]", Value);
        }
    }

    /// <summary>
    /// One column with value sets that must all hold together, as ToString's " AND " join shows; an
    /// Alt lists such terms as alternatives.
    /// </summary>
    internal class Term
    {
        public Term(Column column, IEnumerable<ValueSet> valuesList)
        {
            // The sequence is copied into an array at once, so lazy sources such as CombineValues
            // run, and throw if they must, inside the constructor.
            List<ValueSet> values = new List<ValueSet>(valuesList);
            ValuesList = values.ToArray();
            Column = column;
        }

        public Term(Column column, params ValueSet[] valuesList)
            : this(column, (IEnumerable<ValueSet>)valuesList)
        {
        }

        /// <summary>
        /// A term on a column with no restriction holds a single Any value.
        /// </summary>
        public Term(Column column)
            : this(column, new ValueSet[] { new Any() })
        {
        }

        /// <summary>
        /// A term with a null column and no values; ColumnName would fail on it because it reads
        /// Column.Name.
        /// </summary>
        public Term()
            : this(null, new ValueSet[] { })
        {
        }

        public Column Column { get; private set; }
        public string ColumnName { get { return Column.Name; } }
        public ValueSet[] ValuesList { get; private set; }

        public override string ToString()
        {
            string[] values = IterUtil.ToArray(IterUtil.Map<string, ValueSet>(ValuesList, ToString));
            return string.Format("( {0} in {1} )", Column, string.Join(" AND ", values));
        }

        private static string ToString(ValueSet v)
        {
            return v.ToString();
        }
    }
}
