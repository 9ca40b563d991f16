/*
 * Answers queries over per-key definition records. m_Objects holds each key's current entry, and
 * m_Superceded holds the head of a chain of entries the current one replaced, newest first, linked
 * through m_Supercedes. AnalysisProvider is what fills and edits both dictionaries. Lookups return
 * default(T) or null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
	public class AnalysisResults<T>
	{
		protected IDictionary<string, ObjectDefinition
		> m_Superceded = new Dictionary<string, ObjectDefinition
		>();
		protected IDictionary<string, ObjectDefinition
		> m_Objects = new Dictionary<string, ObjectDefinition
		>();

		public T DataForObject(string key)
		{
			if (!m_Objects.ContainsKey(key))
				return default(T);

			return m_Objects[key].m_Data;
		}

		/// <summary>
		/// Checks the current entry first, then walks the history chain. Definitions are matched
		/// with ==, and default(T) is returned when none matches.
		/// </summary>
		public T DataForObjectWithDefinition(string key, Element definition)
		{
			ObjectDefinition myDefinition;
			if (m_Objects.TryGetValue(key, out myDefinition) && myDefinition.m_Definition == definition)
			{
				return myDefinition.m_Data;
			}

			ObjectDefinition theirDefinition;
			if (m_Superceded.TryGetValue(key, out theirDefinition))
			{
				while (theirDefinition != null)
				{
					if (theirDefinition.m_Definition == definition)
						return theirDefinition.m_Data;
					theirDefinition = theirDefinition.m_Supercedes;
				}
			}
			return default(T);
		}

		public Element DefinitionForObject(string key)
		{
			if(!m_Objects.ContainsKey(key))
				return null;

			return m_Objects[key].m_Definition;
		}

		/// <summary>
		/// Returns the current keys in sorted order, followed by the history keys that are not
		/// also current keys.
		/// </summary>
		public ICollection<string> GetAllKeys()
		{
			var definitions = new SortedList<string, ObjectDefinition
> (m_Objects);
			var oldDefinitions = new SortedList<string, ObjectDefinition
> (m_Superceded);

			// With no current keys, the sorted history keys are returned directly.
			if(definitions.Keys.Count == 0)
			{
				return oldDefinitions.Keys;
			}

			// Each part is sorted on its own, so current {b} and history {a, b} yield [b, a].
			var final = definitions.Keys
			 .Concat(oldDefinitions.Keys.Where(x => !definitions.ContainsKey(x)));
			return final.ToArray();
		}

		public ICollection<Element
			> AllDefinitionsForObject(string key)
		{
			IList<Element
				> theDefinitions = new List<Element
					>();

			ObjectDefinition myDefinition;
			if (m_Objects.TryGetValue(key, out myDefinition))
			{
				theDefinitions.Add(myDefinition.m_Definition);
			}

			ObjectDefinition theirDefinition;
			if (m_Superceded.TryGetValue(key, out theirDefinition))
			{
				// Lists the current definition first, then history from newest to oldest. An
				// Element can appear more than once if it declared the key again after being
				// superseded.
				for (myDefinition = theirDefinition; myDefinition != null; myDefinition = myDefinition.m_Supercedes)
				{
					theDefinitions.Add(myDefinition.m_Definition);
				}
			}
			return theDefinitions;
		}

		/// <summary>
		/// Node in a key's history, holding the data, its defining Element, and the older node it
		/// replaced (null at the end of the chain).
		/// </summary>
		protected sealed class ObjectDefinition
		{
			public T m_Data;
			public Element m_Definition;
			public ObjectDefinition m_Supercedes;
		}
	}
}
