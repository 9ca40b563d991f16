/*
 * Turns one XML enum specification into lookups over its "value" child elements. The constructor
 * does all the parsing and fills two collections. The first is a case-insensitive map from each
 * value's user name, alias and undocumented aliases to that value. The second is a list holding
 * each value once, in document order. Any key that collides sets the process exit code to the
 * duplication code and throws, so a spec with a repeated name or alias never produces an object.
 * After construction, callers use ContainsValue and the indexer for lookups and OrderedValues for
 * listings.
 */
namespace ZalriLio.Shared.Utils.CommandLine
{
	#region Using Directives

	using System.Collections.Generic;
	using System.Xml;

	#endregion

	internal sealed class EnumMetaDefinition : AbstractMetaDefinition
	{
		#region Constants

		private const string ATTR_NAME = "name";
		private const string ATTR_OVERRIDE = "override";
		private const string ELEMENT_VALUE = "value";

		#endregion

		#region Instance Variables

		// Passed to constructor.
		private readonly string m_CommandLineSpecName;

		// Built during construction.
		private readonly IDictionary<string, EnumValMetaDefinition> m_Values;
		// Preserves original order as specified in the xml
		private readonly IList<EnumValMetaDefinition> m_OrderedValues;

		#endregion

		#region Constructors

		internal EnumMetaDefinition(string cmdLineSpecName, XmlElement enumSpec)
			: base(enumSpec)
		{
			// Save passed data members.
			m_CommandLineSpecName = cmdLineSpecName;

			// Parse attributes and children.
			m_Values = new Dictionary<string, EnumValMetaDefinition>(System.StringComparer.InvariantCultureIgnoreCase);
			m_OrderedValues = new List<EnumValMetaDefinition>();

			EnumValMetaDefinition enumValMetaDefinition;
			XmlElement childElement;
			// Only element children named exactly "value" are read; text nodes, XML comments and
			// other elements are skipped. The name test is case-sensitive.
			foreach (XmlNode node in this.Definition.ChildNodes)
			{
				if (node is XmlElement)
				{
					childElement = (XmlElement)node;

					if (ELEMENT_VALUE == childElement.Name)
					{
						enumValMetaDefinition = new EnumValMetaDefinition(childElement);
						// The map ignores case, so "Fast" and "fast" collide. Each key is checked
						// against every key added so far, including aliases of earlier values and
						// of this value. A value whose alias equals its own user value therefore
						// also throws.
						if (m_Values.ContainsKey(enumValMetaDefinition.UserValue))
						{
							ExitCode.Value = ExitCodes.ZalriLio_Duplication;
							throw new CommandLineMetaDefinitionException(
								string.Format(ArgDefinitionStrings.ERR_DUPLICATEVALUEORALIAS, enumValMetaDefinition.UserValue, Name));
						}

						m_Values[enumValMetaDefinition.UserValue] = enumValMetaDefinition;
						if (!string.IsNullOrEmpty(enumValMetaDefinition.UserAlias))
						{
							if (m_Values.ContainsKey(enumValMetaDefinition.UserAlias))
							{
								ExitCode.Value = ExitCodes.ZalriLio_Duplication;
								throw new CommandLineMetaDefinitionException(
									string.Format(ArgDefinitionStrings.ERR_DUPLICATEVALUEORALIAS, enumValMetaDefinition.UserAlias, Name));
							}

							m_Values[enumValMetaDefinition.UserAlias] = enumValMetaDefinition;
						}

						foreach (string undocumentedAlias in enumValMetaDefinition.UserUndocumentedAliases)
						{
							if (m_Values.ContainsKey(undocumentedAlias))
							{
								ExitCode.Value = ExitCodes.ZalriLio_Duplication;
								throw new CommandLineMetaDefinitionException(
									string.Format(ArgDefinitionStrings.ERR_DUPLICATEVALUEORALIAS, undocumentedAlias, Name));
							}
							m_Values[undocumentedAlias] = enumValMetaDefinition;
						}

						// Added once per element, however many keys point to it in m_Values.
						m_OrderedValues.Add(enumValMetaDefinition);
					}
				}
			}
		}

		#endregion

		#region Properties

		internal string Name
		{
			get { return this.GetAttributeStringValue(ATTR_NAME); }
		}

		internal string CommandLineSpecName
		{
			get { return m_CommandLineSpecName; }
		}

		internal bool IsOverride
		{
			get { return this.GetAttributeBooleanValue(ATTR_OVERRIDE, false); }
		}

		#endregion

		#region Methods

		public bool ContainsValue(string valueOrAlias)
		{
			// Use this before the indexer, which throws KeyNotFoundException for an unknown name
			// or alias.
			return m_Values.ContainsKey(valueOrAlias);
		}

		public EnumValMetaDefinition this[string valueOrAlias]
		{
			get { return m_Values[valueOrAlias]; }
		}

		/// <summary>
		/// Hands out the list instance held by this object, not a copy.
		/// </summary>
		public IList<EnumValMetaDefinition> OrderedValues
		{
			get { return m_OrderedValues; }
		}

		#endregion
	}
}
