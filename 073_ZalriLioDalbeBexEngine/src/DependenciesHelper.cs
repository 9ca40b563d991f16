using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using antlr;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Class to provide assistance with dependency template generation
    /// </summary>
    public static class DependenciesHelper
    {
        /// <summary>
        /// Volatile, so readers taking a local copy see either a complete memoizer or null when
        /// another thread toggles memoization.
        /// </summary>
        private static volatile IMemoizeDependencies s_Memoizer;

        static DependenciesHelper()
        {
            // Dependency finding is currently slow, because it uses an antlr lexer/parser, and creates too much garbage.
            // To speed up saving and comparison, we cache the results.
            // This is enabled by default, because it gives most of the performance increase.
            SetMemoization(true);
        }

        // public and internal Methods
        /// <summary>
        /// Calculate dependencies from DDL
        /// </summary>
        /// <param name="sql">SQL DDL</param>
        internal static Stack<string[]> GetDependenciesFromExpression(string sql)
        {
            // Empty or null SQL yields an empty stack without creating a parser.
            if (string.IsNullOrEmpty(sql))
            {
                return new Stack<string[]>();
            }

            TextReader reader = new StringReader(sql);
            var objectStacker = new ObjectStacker();
            var bodyParserExpr =
                ObjectsOnlyFactory.CreateParseStream(
                    sql
                    , LexerOptions.AnsiNulls, objectStacker);
            // With recovery off, the first syntax error throws, so whatever was stacked up to that
            // point is returned as a partial result.
            bodyParserExpr.UseErrorRecovery = false;
            try
            {
                bodyParserExpr.parseExpression();
            }
            catch (ANTLRException ex)
            {
                // Problem parsing, just ignore any dependencies we could not parse.
                // (ie, if we can't match any phrases from the grammar above, the dependency
                // list will be left empty)
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                EngineLogger.Parser.LogError(ex);
                // The stacker may not have created its stack before the failure, so null falls
                // back to an empty stack.
                return objectStacker.Stack ?? new Stack<string[]>();
            }
            catch (Exception e)
            {
                // That's unexpected, (so we're not expecting to raise dependencies) - log it, but don't hold up SQL Compare.
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                EngineLogger.Parser.LogError(e);
                // Non-parse failures discard partial results entirely, unlike the ANTLR path.
                return new Stack<string[]>();
            }

            return objectStacker.Stack;
        }

        /// <summary>
        /// Calculate dependencies from DDL
        /// </summary>
        /// <param name="sql">SQL DDL</param>
        internal static Stack<string[]> GetDependenciesFromBoolean(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return new Stack<string[]>();
            }

            TextReader reader = new StringReader(sql);
            var objectStacker = new ObjectStacker();
            var bodyParserBoolean =
                ObjectsOnlyFactory.CreateParseStream(
                    sql
                    , LexerOptions.AnsiNulls, objectStacker);
            bodyParserBoolean.UseErrorRecovery = false;
            try
            {
                bodyParserBoolean.parseSearchCondition();
            }
            catch (ANTLRException ex)
            {
                // Problem parsing, just ignore any dependencies we could not parse.
                // (ie, if we can't match any phrases from the grammar above, the dependency
                // list will be left empty)
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                EngineLogger.Parser.LogError(ex);
                return objectStacker.Stack ?? new Stack<string[]>();
            }
            catch (Exception e)
            {
                // That's unexpected, (so we're not expecting to raise dependencies) - log it, but don't hold up SQL Compare.
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                EngineLogger.Parser.LogError(e);
                return new Stack<string[]>();
            }

            return objectStacker.Stack;
        }

        /// <summary>
        /// Calculate dependencies from a Computed Column definition
        /// </summary>
        /// <param name="sql">Computed Column Definition</param>
        internal static Stack<string[]> GetDependenciesFromComputedColumnExpression(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return new Stack<string[]>();
            }

            TextReader reader = new StringReader(sql);
            // ColumnStacker gathers column references for computed columns rather than object
            // names.
            var objectStacker = new ColumnStacker();
            var bodyParserExpr =
                ObjectsOnlyFactory.CreateParseStream(
                    sql
                    , LexerOptions.AnsiNulls, objectStacker);
            bodyParserExpr.UseErrorRecovery = false;
            try
            {
                bodyParserExpr.parseComputedColumnExpression();
            }
            catch (ANTLRException ex)
            {
                // Problem parsing, just ignore any dependencies we could not parse.
                // (ie, if we can't match any phrases from the grammar above, the dependency
                // list will be left empty)
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                // This path does not return early, so execution falls through to return the
                // partial stack, which may be null here.
                EngineLogger.Parser.LogError(ex);
            }
            catch (Exception e)
            {
                // That's unexpected, (so we're not expecting to raise dependencies) - log it, but don't hold up SQL Compare.
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                EngineLogger.Parser.LogError(e);
                return new Stack<string[]>();
            }

            return objectStacker.Stack;
        }

        public static void SetMemoization(bool enabled)
        {
            // Reuses an existing memoizer so that re-enabling keeps cached results; the
            // read-then-write sequence is not atomic.
            if (enabled)
            {
                var simpleMemoizer = s_Memoizer;
                if (simpleMemoizer == null)
                {
                    simpleMemoizer = new InMemoryDependencyMemoizer();
                }
                s_Memoizer = simpleMemoizer;
            }
            else
            {
                s_Memoizer = null;
            }
        }

        /// <summary>
        /// Throws when memoization is off instead of silently doing nothing.
        /// </summary>
        public static void ClearMemoizedValues()
        {
            if (s_Memoizer == null)
            {
                throw new InvalidOperationException("Memoization is currently disabled");
            }
            s_Memoizer.Clear();
        }

        /// <summary>
        /// Calculate the dependencies from a piece of SQL
        /// </summary>
        /// <param name="sql">the SQL to calculate dependencies from</param>
        /// <param name="quotedIdentifiers">boolean to indicate whether quoted identifiers are turned on for the SQL</param>
        /// <param name="throwExceptions">Throw any exceptions encountered (otherwise will return what dependencies are found if an exception encountered)</param>
        /// <returns>The dependencies</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Stack<string[]> GetDependencies(string sql, bool quotedIdentifiers, bool throwExceptions)
        {
            // Takes a single snapshot so that the lookup and the later Memoize call use the same
            // instance even if SetMemoization runs in between.
            var simpleMemoizer = s_Memoizer;
            Stack<string[]> dependencies;
            // The cache is checked before the empty-SQL guard, so the memoizer must tolerate null
            // or empty keys.
            if (simpleMemoizer != null && simpleMemoizer.TryGetMemoized(sql, quotedIdentifiers, throwExceptions, out dependencies))
            {
                return dependencies;
            }

            if (string.IsNullOrEmpty(sql))
            {
                return new Stack<string[]>();
            }

            TextReader reader = new StringReader(sql);
            var objectStacker = new ObjectStacker();
            // Quoted-identifier mode changes tokenising, so it forms part of the cache key.
            var lexerOptions = LexerOptions.AnsiNulls | (quotedIdentifiers ? LexerOptions.QuotedIdentifiers : 0);
            var bodyParserExpr = ObjectsOnlyFactory.CreateParseStream(sql, lexerOptions, objectStacker);
            bodyParserExpr.UseErrorRecovery = false;
            try
            {
                // Only ANTLRException is caught here; any other exception always propagates,
                // whatever throwExceptions says.
                bodyParserExpr.expr();
            }
            catch (ANTLRException ex)
            {
                // Problem parsing, just ignore any dependencies we could not parse.
                // (ie, if we can't match any phrases from the grammar above, the dependency
                // list will be left empty)
                EngineLogger.Parser.LogError("Parse error for: {0}", sql);
                EngineLogger.Parser.LogError(ex);
                if (throwExceptions)
                {
                    // Rethrow keeps the original stack trace.
                    throw;
                }
                // Partial results from a failed parse are never memoized, so the same SQL is
                // reparsed next time.
                return objectStacker.Stack ?? new Stack<string[]>();
            }

            var finalDependencies = objectStacker.Stack;
            if (simpleMemoizer != null)
            {
                simpleMemoizer.Memoize(sql, quotedIdentifiers, throwExceptions, finalDependencies);
            }
            return finalDependencies;
        }
    }
}
