/*
 * Console logging helpers: plain messages go to standard output, gated by a numeric verbosity,
 * while errors and per-type traces go to standard error. Trace methods put the full type name of
 * the source object in front of each message. They print only when that name passes
 * IsCategoryEnabled, which matches it against a colon-separated list of prefixes held in
 * categoryFilter. Fail and FatalError both print and then throw, so callers do not go on past
 * them.
 */
using System;
using GraphLayout;
namespace Algorithms
{
    internal class Logger
    {
        
        
        /// <summary>
        /// Colon-separated type-name prefixes for tracing; while it is null, every trace category
        /// is off.
        /// </summary>
        private static string categoryFilter;
        
        
        /// <summary>
        /// No initializer sets it, so it keeps the default 0, and only messages with level 0 or
        /// lower pass the level checks.
        /// </summary>
        public static readonly int verbosity;
        
        
        public static void WriteIfLevel(int level, string message)
        {
            if (Logger.verbosity >= level)
            {
                Console.Out.WriteLine(message);
            }
        }
        
        
        public static void ErrorLine(object message)
        {
            Console.Error.WriteLine(message);
            // An exception also gets its stack trace written by UtilityHelpers to the same error
            // stream.
            if (message is Exception)
            {
                UtilityHelpers.WriteStackTrace((Exception)message, Console.Error);
            }
        }
        
        
        public static void Error(object message)
        {
            Console.Error.Write(message);
        }
        
        
        public static void TraceLine(object source, object message)
        {
            if (Logger.IsEnabledFor(source))
            {
                Console.Error.WriteLine(source.GetType().FullName + " : " + message);
            }
        }
        
        
        public static void TraceLineAtLevel(object source, int level, object message)
        {
            // Both gates must pass: verbosity at least level, and the source's type name enabled.
            if (Logger.verbosity >= level && Logger.IsEnabledFor(source))
            {
                Console.Error.WriteLine(source.GetType().FullName + " : " + message);
            }
        }
        
        
        public static void TraceText(object source, object message)
        {
            if (Logger.IsEnabledFor(source))
            {
                Console.Error.Write(source.GetType().FullName + " : " + message);
            }
        }
        
        
        public static bool IsEnabledFor(object source)
        {
            string fullName = source.GetType().FullName;
            return Logger.IsCategoryEnabled(fullName);
        }
        
        
        /// <summary>
        /// Splits the filter at each colon and returns true when typeName starts with any non-empty
        /// piece. For the filter "Algorithms:GraphLayout.Tree" the loop tests "Algorithms" and the
        /// tail step tests "GraphLayout.Tree", so a type named Algorithms.Logger matches on the
        /// first piece. Empty pieces from doubled, leading or trailing colons are skipped.
        /// </summary>
        public static bool IsCategoryEnabled(string typeName)
        {
            if (Logger.categoryFilter == null)
            {
                return false;
            }
            string text = Logger.categoryFilter;
            int start = -1;
            int end = text.IndexOf(':', 0);
            // IndexOf returns -1 once no colon remains, which is below start and ends the loop;
            // with no colon at all, the loop never runs.
            while (end > start)
            {
                string prefix = UtilityHelpers.SubstringBetween(text, start + 1, end);
                if (prefix.Length > 0 && typeName.StartsWith(prefix))
                {
                    return true;
                }
                start = end;
                end = text.IndexOf(':', start + 1);
            }
            // The text after the last colon has no closing colon, so it is checked here, and only
            // when it is non-empty.
            end = text.Length;
            if (end > start + 1)
            {
                string prefix = UtilityHelpers.SubstringBetween(text, start + 1, end);
                if (prefix.Length > 0 && typeName.StartsWith(prefix))
                {
                    return true;
                }
            }
            return false;
        }
        
        
        /// <summary>
        /// Writes the message to standard error, then throws a plain Exception that carries the
        /// same text.
        /// </summary>
        public static void Fail(object source, object message)
        {
            Console.Error.WriteLine(source.GetType().FullName + " : " + message);
            throw new Exception(source.GetType().FullName + " : " + message);
        }
        
        
        public static void FatalError(object message)
        {
            Console.Error.WriteLine("FATAL: " + message);
            throw new Exception("FATAL: " + message);
        }
        
        
        public static void WriteAtLevel(int level, string message)
        {
            if (Logger.verbosity < level)
            {
                return;
            }
            Console.Out.Write(message);
        }
        
        
        public static void LogException(Exception exception)
        {
            UtilityHelpers.WriteStackTrace(exception, Console.Error);
        }
        
        
        /// <summary>
        /// Prints a stack trace for the current place in the code.
        /// </summary>
        public static void LogStackTrace()
        {
            Console.Error.WriteLine(Environment.StackTrace);
        }
        
        
        static Logger()
        {
            Logger.categoryFilter = null;
        }
    }
}
