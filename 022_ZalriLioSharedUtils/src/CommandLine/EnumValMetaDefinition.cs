/*
 * Wraps one "value" element of an enum spec and reads its user name, alias, undocumented aliases
 * and deprecated flag from attributes, with the element text as the description. Nothing is
 * cached: each property read goes back to the element.
 */
using System.Xml;

namespace ZalriLio.Shared.Utils.CommandLine
{
	internal sealed class EnumValMetaDefinition : AbstractMetaDefinition
	{
		#region Constants

		private const string ATTR_USER = "user";
        private const string ATTR_ALIAS = "alias";
		private const string ATTR_UNDOCUMENTED_ALIASES = "undocumentedaliases";
		private const string ATTR_DEPRECATED = "deprecated";

		#endregion

		#region Constructors

		internal EnumValMetaDefinition(XmlElement enumValSpec)
			: base(enumValSpec)
		{
		}
		#endregion

		#region Properties

		internal string UserValue
		{
			get { return GetAttributeStringValue(ATTR_USER); }
		}

		internal string UserAlias
		{
			get { return GetAttributeStringValue(ATTR_ALIAS); }
		}

		internal string[] UserUndocumentedAliases
		{
			get
			{
				string undocumentedAliases = GetAttributeStringValue(ATTR_UNDOCUMENTED_ALIASES);
				if(string.IsNullOrEmpty(undocumentedAliases))
				    return new string[0];
				// Semicolons and commas both separate entries, so "a;b,c" gives three aliases.
				// Spaces are kept, and ";;" yields an empty-string entry.
				return undocumentedAliases.Split(new char[] { ';', ',' });
			}
		}

		internal string Description
		{
			get { return Text; }
		}

		internal bool IsDeprecated
		{
			get { return GetAttributeBooleanValue(ATTR_DEPRECATED, false); }
		}

		#endregion
	}
}
