/*
 * Adds no fields. Each internal constructor forwards the message, inner exception, manager and
 * category name to SnippetCategoryException: the name is kept there and exposed through
 * CategoryName, while the manager goes on to SnippetManagerException.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    [Serializable()]
    public class NoSuchSnippetCategoryException : SnippetCategoryException, ISerializable
    {
        internal NoSuchSnippetCategoryException(SnippetManager manager, string categoryName)
            : base(manager, categoryName)
        {}

        internal NoSuchSnippetCategoryException(string message, SnippetManager manager, string categoryName)
            : base(message, manager, categoryName)
        {}

        internal NoSuchSnippetCategoryException(string message, Exception innerException, SnippetManager manager,
            string categoryName)
            : base(message, innerException, manager, categoryName)
        {}

        //Required for serializable
        internal NoSuchSnippetCategoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
