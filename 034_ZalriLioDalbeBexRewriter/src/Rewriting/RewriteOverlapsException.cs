/*
 * Exception thrown by the rewrite queue when a new alteration collides with, or cannot combine
 * with, one already queued.
 */
using System;

namespace ZalriLio.DalbeBex.Rewriter.Rewriting
{
    public class RewriteOverlapsException : Exception
    {
        public RewriteOverlapsException()
        {
        }

        public RewriteOverlapsException(string text) : base(text)
        {
        }

        public RewriteOverlapsException(string text, Exception innerException) : base(text, innerException)
        {
        }
    }
}
