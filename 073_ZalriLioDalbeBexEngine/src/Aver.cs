/*
 * Assertion helpers that return silently when a check holds and throw otherwise. Checks on state
 * or values throw InvalidStateException carrying the caller's message. The Argument and Path
 * checks throw the standard ArgumentNullException, ArgumentOutOfRangeException or
 * ArgumentException, naming the parameter.
 */
using System;
using System.Collections;
using System.Linq;
using ZalriLio.DalbeBex.Engine.IO;
using SmartAssembly.Attributes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Static helper class for validating assertions and arguments.
    /// </summary>
    [DoNotCapture]
    public static class Aver
    {
        public static void True(bool condition, string formatString, params object[] args)
        {
            if (!condition)
            {
                throw new InvalidStateException(formatString, args);
            }
        }

        public static void True(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidStateException(message);
            }
        }

        public static void False(bool condition, string message)
        {
            if (condition)
            {
                throw new InvalidStateException(message);
            }
        }

        /// <summary>
        /// Compares with object.Equals, so null equals null and value types compare by value. On a
        /// mismatch both values are appended to the message: Equals(3, 4, "count") reports "count",
        /// then "Expected 3 actual 4".
        /// </summary>
        public static void Equals<T>(T expected, T actual, string message)
        {
            if (!object.Equals(expected, actual))
            {
                throw new InvalidStateException("{0}\r\n Expected {1} actual {2}", message, expected, actual);
            }
        }

        public static void Equals<T>(T expected, T actual, string formatString, params object[] args)
        {
            if (!object.Equals(expected, actual))
            {
                // The caller's format string is expanded first and then becomes the {0} of the
                // fixed expected/actual template.
                throw new InvalidStateException("{0}\r\n Expected {1} actual {2}", string.Format(formatString, args), expected, actual);
            }
        }

        public static void NotNull<T>(T obj, string message) where T : class
        {
            if (obj == null)
            {
                throw new InvalidStateException(message);
            }
        }

        public static void NotNullOrEmpty<T>(T obj, string message) where T : class, IEnumerable
        {
            // The null check runs first, so the emptiness test never enumerates a null reference.
            // Any stops at the first element, so at most one item is pulled from the sequence.
            NotNull(obj, message);
            if (!obj.Cast<object>().Any())
            {
                throw new InvalidStateException(message);
            }
        }

        public static void ArgumentNotNull<T>(T obj, string argumentName) where T : class
        {
            if (obj == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        public static void ArgumentNotNullOrEmpty<T>(T obj, string argumentName) where T : class, IEnumerable
        {
            ArgumentNotNull(obj, argumentName);
            // The order matches NotNullOrEmpty: null gives ArgumentNullException and an empty
            // sequence gives ArgumentOutOfRangeException.
            if (!obj.Cast<object>().Any())
            {
                throw new ArgumentOutOfRangeException(argumentName, "This parameter cannot be empty");
            }
        }

        public static void Null<T>(T obj, string message) where T : class
        {
            if (obj != null)
            {
                throw new InvalidStateException(message);
            }
        }

        public static void Empty<T>(System.Collections.Generic.IEnumerable<T> collection, string message)
        {
            // Throws on the first element found and names it in the message. An empty sequence
            // lets the loop finish without throwing.
            foreach (T o in collection)
            {
                throw new InvalidStateException("{0}\r\nCollection was unexpectedly nonempty.  Contained {1}",
                                                message, o);
            }
        }

        public static void PathValid(string path)
        {
            // Checks run in this order: null, then invalid characters, then well-formedness. A
            // path with bad characters is therefore reported as such before its shape is judged.
            if (path == null)
            {
                throw new ArgumentNullException("path", "The specified path is null.");
            }
            if (PathValidator.GetPathInvalidCharacters(path).Length > 0)
            {
                throw new ArgumentException("The specified path has invalid characters.");
            }
            if (!PathValidator.IsPathWellFormed(path))
            {
                throw new ArgumentException("The specified path is not well-formed.");
            }
        }
    }
}
