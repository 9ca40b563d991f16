/*
 * Defines an exception type that adds no state of its own to SnippetCategoryException; each
 * constructor passes its arguments unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Shared.Utils;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    [Serializable]
    public class SnippetCategoryNotEmptyException : SnippetCategoryException, ISerializable
	{
		/// <summary>
		/// Constructors are internal, so only code in this assembly can create the exception.
		/// </summary>
		internal SnippetCategoryNotEmptyException(SnippetManager manager, string categoryName)
			: base(manager, categoryName)
		{
		}

		internal SnippetCategoryNotEmptyException(string message, SnippetManager manager, string categoryName)
			: base(message, manager, categoryName)
		{
		}

		internal SnippetCategoryNotEmptyException(string message, Exception innerException, SnippetManager manager, string categoryName)
			: base(message, innerException, manager, categoryName)
		{
		}

		/// <summary>
		/// Deserialization calls this constructor, and the base constructor restores the stored
		/// state.
		/// </summary>
		internal SnippetCategoryNotEmptyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
