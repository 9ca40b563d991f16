/*
 * Builds ANTLR parser pipelines for SQL text: a lexer that emits SqlToken objects feeds a
 * StructureFilter configured from LexerOptions, which feeds a StructureParser using the supplied
 * tree factory. The string overload scans the SQL for a run of 100 opening parentheses. When it
 * finds one under full trust, or when the environment switch is on, it wraps the parser in a
 * DelegatingStructureParser given BigStackActionInvoker's ExecuteAction. The reader overload
 * always returns the plain parser.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using antlr;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Logging.Log;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    public abstract class FactoryBase : ASTFactory
    {
        /// <summary>
        /// One invoker instance is shared by every parser this class creates, so they all use the
        /// same worker pool.
        /// </summary>
        private static readonly Action<Action> ExecuteAction = new BigStackActionInvoker().ExecuteAction;

        /// <summary>
        /// Matches 100 consecutive opening parentheses anywhere in the text; a closing one in
        /// between resets the run.
        /// </summary>
        private static readonly Regex NestedParenthesesRegex =
            new Regex(@"[(]{100}", RegexOptions.Compiled);

        private static readonly ComponentLogger
            Logger = ZalriLio.DalbeBex.Logging.Log.Logger.GetComponentLogger("FactoryBase");

        protected FactoryBase(Type nodeType)
            : base(nodeType)
        {
        }

        protected static IStructureParser CreateParseStream(string sql, LexerOptions options, ASTFactory factory)
        {
            var lexer = CreateLexer(new StringReader(sql));
            var filter = CreateFilter(lexer, options);
            var parser = new StructureParser(filter);
            parser.setASTFactory(factory);
            parser.setASTNodeClass(typeof(Element));
            // Both conditions are needed unless the switch is on. With the switch on and no full
            // trust, the wrapper is still returned, holding an invoker that throws
            // InsufficientExecutionStackException when called.
            var bigStackPermitted = BigStackActionInvoker.HasPermission.Value && NestedParenthesesRegex.IsMatch(sql);
            var userForceBigStackOption = BigStackActionInvoker.Config.Enabled;
            if (NestedParenthesesRegex.IsMatch(sql))
            {
                Logger.LogWarning(
                    "Deeply nested SQL detected; parser stack depth may be insufficient. HasPermission: {0}, environment variable set: {1}",
                    BigStackActionInvoker.HasPermission, userForceBigStackOption);
            }
            if (bigStackPermitted || userForceBigStackOption)
                // Our parser has a heavy tendency to consume stack. To avoid stack overflows,
                // we parse in a thread where we have increased the stack size
                return new DelegatingStructureParser(parser, ExecuteAction);
            return parser;
        }

        /// <summary>
        /// A parser over a script read from a reader, with the given tree factory; it parses on
        /// the calling thread.
        /// </summary>
        internal static StructureParser CreateParseStream(TextReader reader, LexerOptions options, ASTFactory factory)
        {
            var parser = new StructureParser(CreateFilter(CreateLexer(reader), options));
            parser.setASTFactory(factory);
            parser.setASTNodeClass(typeof(Element));
            return parser;
        }

        private static StructureLexer CreateLexer(TextReader reader)
        {
            var lexer = new StructureLexer(reader);
            lexer.setTokenObjectClass(typeof(SqlToken));
            return lexer;
        }

        private static ITokenStreamWithOptions CreateFilter(ITokenStreamWithOptions lexer, LexerOptions options)
        {
            // Each flag is read from options independently of the others.
            var helper = new StructureFilter(lexer, options.HasFlag(LexerOptions.ExpectingGOs));
            helper.QuotedIdentifiers = options.HasFlag(LexerOptions.QuotedIdentifiers);
            helper.AnsiNulls = options.HasFlag(LexerOptions.AnsiNulls);
            return helper;
        }
    }
}
