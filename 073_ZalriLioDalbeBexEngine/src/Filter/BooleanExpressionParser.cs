namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System.IO;
    using antlr;
    using antlr.collections;

    /// <summary>
    ///     Parser of filter expressions over the tokens of <see cref="BooleanExpressionLexer"/>:
    ///     <code>
    ///     expression : andExpression (OR andExpression)* EOF
    ///     andExpression : unary (AND unary)*
    ///     unary : NOT unary | '(' expression ')' | comparison
    ///     comparison : (@TYPE | @SCHEMA | @NAME) ('=' | '!=' | LIKE | NOT LIKE) String (ESCAPE String)?
    ///     </code>
    ///     The tree has the operator as root: an AND or OR node holds its operands, a NOT node its
    ///     operand, and a comparison node (EQ, NEQ, LIKE or NotLike) holds the field, the text and,
    ///     when given, an ESCAPE node holding the escape text.
    /// </summary>
    public class BooleanExpressionParser : LLkParser
    {
        public const int EOF = 1;
        public const int NULL_TREE_LOOKAHEAD = 3;
        public const int NotLike = 4;
        public const int OR = 5;
        public const int AND = 6;
        public const int NOT = 7;
        public const int EQ = 8;
        public const int String = 9;
        public const int NEQ = 10;
        public const int LIKE = 11;
        public const int ESCAPE = 12;
        public const int LBRACKET = 13;
        public const int RBRACKET = 14;
        public const int TYPE = 15;
        public const int SCHEMA = 16;
        public const int NAME = 17;
        public const int WS = 18;

        public BooleanExpressionParser(TokenStream lexer)
            : base(lexer, 2)
        {
        }

        /// <summary>
        ///     Parses a whole filter expression and returns its tree.
        /// </summary>
        public static AST Parse(string expression)
        {
            var parser = new BooleanExpressionParser(new BooleanExpressionLexer(new StringReader(expression)));
            parser.expression();
            return parser.getAST();
        }

        public void expression()
        {
            var tree = orExpression();
            Expect(EOF);
            returnAST = tree;
        }

        private AST orExpression()
        {
            var first = andExpression();
            if (LA(1) != OR)
                return first;
            var root = astFactory.create(OR, "OR");
            root.addChild(first);
            while (LA(1) == OR)
            {
                consume();
                root.addChild(andExpression());
            }
            return root;
        }

        private AST andExpression()
        {
            var first = unary();
            if (LA(1) != AND)
                return first;
            var root = astFactory.create(AND, "AND");
            root.addChild(first);
            while (LA(1) == AND)
            {
                consume();
                root.addChild(unary());
            }
            return root;
        }

        private AST unary()
        {
            switch (LA(1))
            {
                case NOT:
                    consume();
                    var not = astFactory.create(NOT, "NOT");
                    not.addChild(unary());
                    return not;
                case LBRACKET:
                    consume();
                    var inner = orExpression();
                    Expect(RBRACKET);
                    return inner;
                default:
                    return comparison();
            }
        }

        private AST comparison()
        {
            int fieldType = LA(1);
            if (fieldType != TYPE && fieldType != SCHEMA && fieldType != NAME)
                throw Unexpected();
            var field = astFactory.create(LT(1));
            consume();

            AST comparisonNode;
            switch (LA(1))
            {
                case EQ:
                case NEQ:
                case LIKE:
                    comparisonNode = astFactory.create(LT(1));
                    consume();
                    break;
                case NOT:
                    consume();
                    Expect(LIKE);
                    comparisonNode = astFactory.create(NotLike, "NOT LIKE");
                    break;
                default:
                    throw Unexpected();
            }
            comparisonNode.addChild(field);

            if (LA(1) != String)
                throw Unexpected();
            comparisonNode.addChild(astFactory.create(LT(1)));
            consume();

            if (LA(1) == ESCAPE && (comparisonNode.Type == LIKE || comparisonNode.Type == NotLike))
            {
                consume();
                var escape = astFactory.create(ESCAPE, "ESCAPE");
                if (LA(1) != String)
                    throw Unexpected();
                escape.addChild(astFactory.create(LT(1)));
                consume();
                comparisonNode.addChild(escape);
            }
            return comparisonNode;
        }

        private void Expect(int tokenType)
        {
            if (LA(1) != tokenType)
                throw Unexpected();
            consume();
        }

        private FilterException Unexpected()
        {
            var token = LT(1);
            return new FilterException(token == null || token.Type == EOF
                ? "Unexpected end of filter expression"
                : string.Format("Unexpected '{0}' in filter expression at column {1}", token.getText(), token.getColumn()));
        }
    }
}
