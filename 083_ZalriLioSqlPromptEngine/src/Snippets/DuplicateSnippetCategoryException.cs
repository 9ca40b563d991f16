/*
 * Concrete SnippetCategoryException subtype with no state of its own. Every constructor passes the
 * manager and category name straight to the base class, which stores the name and round-trips it
 * through serialization under the CategoryName key, so catching code reads the offending category
 * from CategoryName.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    [Serializable()]
    public class DuplicateSnippetCategoryException : SnippetCategoryException, ISerializable
    {
        internal DuplicateSnippetCategoryException(SnippetManager manager, string categoryName)
            : base(manager, categoryName)
        {}

        internal DuplicateSnippetCategoryException(string message, SnippetManager manager, string categoryName)
            : base(message, manager, categoryName)
        {}

        internal DuplicateSnippetCategoryException(string message, Exception innerException, SnippetManager manager, string categoryName)
            : base(message, innerException, manager, categoryName)
        {}

        //Required for serializable
        internal DuplicateSnippetCategoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
