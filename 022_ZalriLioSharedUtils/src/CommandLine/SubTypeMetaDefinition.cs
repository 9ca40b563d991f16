using System;
using System.Xml;

namespace ZalriLio.Shared.Utils.CommandLine
{
	/// <summary>
	/// Meta-definition for sub-types of compound types
	/// </summary>
	internal sealed class SubTypeMetaDefinition : AbstractMetaDefinition
	{
		internal SubTypeMetaDefinition(XmlElement subTypeSpec) : base(subTypeSpec)
		{}
	
		#region Element names, attribute names, and default values
		/// <summary>type attribute of a subtype</summary>
		private const string ATTR_TYPE = "type";
		/// <summary>ref attribute of a subtype</summary>
		private const string ATTR_REF = "ref";
		/// <summary>displayname attribute of a subtype</summary>
		private const string ATTR_DISPLAY = "display";
		/// <summary>values attribute of a subtype</summary>
		private const string ATTR_VALUES = "values";
		/// <summary>delimiter attribute of a subtype</summary>
		private const string ATTR_DELIMITER = "delimiter";
		#endregion
		
		/// <summary>
		/// The argument type - valid for atomic types only.
		/// </summary>
		public ArgType Type
		{
			get
			{
				return ArgumentMetaDefinition.GetType(GetAttributeStringValue(ATTR_TYPE));
			}
		}

		/// <summary>
		/// The reference for this sub type.
		/// </summary>
		public string Reference
		{
			get
			{
				return GetAttributeStringValue(ATTR_REF);
			}
		}

		/// <summary>
		/// The display name for this sub type.  This is used in the
		/// usage output to simplify the output.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return GetAttributeStringValue(ATTR_DISPLAY);
			}
		}

		/// <summary>
		/// Returns the values the argument takes
		/// </summary>
		public ValueMultiplicity Values
		{
			get
			{
				if ((GetAttributeStringValue(ATTR_VALUES) ?? string.Empty).ToLower() == ValueMultiplicity.Multi.ToString().ToLower())
				{
					return ValueMultiplicity.Multi;
				}
				return ValueMultiplicity.Single;
			}
		}

		/// <summary>
		/// Returns whether the argument has multiple values.
		/// </summary>
		public bool IsMultiValued
		{
			// True only when the values attribute equals "multi" in any letter case; any other
			// value means single.
			get { return this.Values == ValueMultiplicity.Multi; }
		}

		/// <summary>
		/// Indicates the delimiter character for arguments that have multiple
		/// values.
		/// </summary>
		public char Delimiter
		{
			get
			{
				string deli = GetAttributeStringValue(ATTR_DELIMITER);

				// A missing attribute defaults to ','; only the first character of the attribute
				// is used, so an empty attribute would fail on deli[0].
				return deli != null ? deli[0] : ',';
			}
		}
	}
}
