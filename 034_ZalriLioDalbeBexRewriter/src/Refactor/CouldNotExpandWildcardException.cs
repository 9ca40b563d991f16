/*
 * Sealed exception that keeps the ISqlObject given to its constructor, read-only through
 * FailedObject, for whoever catches it.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    /// <exclude />
    public sealed class CouldNotExpandWildcardException : Exception
    {
        /// <summary>
        /// No message is passed to the base Exception, so its Message is the default one.
        /// </summary>
        public CouldNotExpandWildcardException(ISqlObject failedObject)
        {
            FailedObject = failedObject;
        }

        public ISqlObject FailedObject { get; }
    }
}
