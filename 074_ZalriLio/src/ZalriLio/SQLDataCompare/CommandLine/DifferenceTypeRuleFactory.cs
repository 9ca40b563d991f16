/*
 * Builds rules for difference-type filters after removing the record difference words "different",
 * "additional", "missing" and "identical". Those words are never passed to the base
 * DBObjectTypeRuleFactory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;

namespace ZalriLio.SQLDataCompare.CommandLine
{
	/// <summary>
	/// Generated rules when filtering difference types from tables.
	/// </summary>
	public sealed class DifferenceTypeRuleFactory : DBObjectTypeRuleFactory
	{
		public override List<Rule> CreateRule(RuleType type, IList<string> definition)
		{
			if (definition == null)
			{
				throw new ArgumentNullException("definition", RulesStrings.ERR_NULLDEFINITION);
			}
			// Only a one-entry definition is filtered. "table,identical" passes "table" on, while
			// "identical,missing" yields an empty list of rules. Longer definitions go to the base
			// unchanged. Matching ignores case but not spaces.
			if (definition.Count == 1)
			{
				string[] objTypes = definition[0].Split(new char[] { ',' });
				StringBuilder sb = new StringBuilder(definition[0].Length);
				foreach (string objType in objTypes)
				{
					if (!IsValidDifferenceType(objType))
					{
						sb.Append(objType);
						sb.Append(',');
					}
				}
				if (sb.Length > 0)
				{
					// Drops the trailing comma.
					sb.Length--;
					return base.CreateRule(type, new string[] { sb.ToString() });
				}
				else
					return new List<Rule>();
			}
			else
				return base.CreateRule(type, definition);
		}

		private static bool IsValidDifferenceType(string objectType)
		{
			return string.Equals(objectType, "different", StringComparison.InvariantCultureIgnoreCase) ||
				string.Equals(objectType, "additional", StringComparison.InvariantCultureIgnoreCase) || 
				string.Equals(objectType, "missing", StringComparison.InvariantCultureIgnoreCase) ||
				string.Equals(objectType, "identical", StringComparison.InvariantCultureIgnoreCase);
		}

	}
}
