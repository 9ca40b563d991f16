/*
 * Tracks, for each key, one current entry that pairs a defining Element with data of type T, plus
 * a newest-first chain of the entries it replaced. Declaring a key under a different definition
 * pushes the old entry onto that chain. Removal can pop the chain's head back into place.
 * RemoveObjectWithDefinition also prunes every entry with a matching definition from the chain.
 */
using System.Collections.Generic;
using System.Linq;
using
		ZalriLio.DalbeBex.ASTParser.Syntax;
namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
	public sealed class AnalysisProvider<T> : AnalysisResults<T>
	{
		public bool ObjectIsDeclared(string key)
		{
			return m_Objects.ContainsKey(key);
		}

		/// <summary>
		/// If the key already has an entry with the same definition, that entry gets the new data
		/// but is not kept in history. If the definition differs, the old entry becomes the new
		/// head of the history chain, linked to the previous head. In both cases a fresh entry then
		/// becomes current.
		/// </summary>
		public void DeclareObject(string key, Element definition, T data)
		{
			ObjectDefinition myDefinition;
			if (m_Objects.TryGetValue(key, out myDefinition))
			{
				if (myDefinition.m_Definition == definition)
				{
					myDefinition.m_Data = data;
				}
				else
				{
					ObjectDefinition existingDefinitions;
					if (m_Superceded.TryGetValue(key, out existingDefinitions))
					{
						myDefinition.m_Supercedes = existingDefinitions;
					}
					m_Superceded[key] = myDefinition;
				}
			}

			myDefinition = new ObjectDefinition();
			myDefinition.m_Definition = definition;
			myDefinition.m_Data = data;

			m_Objects[key] = myDefinition;
		}

		/// <summary>
		/// Keeps the current entry's definition and swaps only its data; a key not yet present gets
		/// an entry whose definition is null.
		/// </summary>
		public void DeclareObject(string key, T data)
		{
			ObjectDefinition myDefinition;
			if (m_Objects.TryGetValue(key, out myDefinition))
			{
			}
			else
			{
				myDefinition = new ObjectDefinition();
				m_Objects.Add(key, myDefinition);
			}
			myDefinition.m_Data = data;
		}

		/// <summary>
		/// Without restoreSuperceded the history chain stays as it is. With it, the newest history
		/// entry is unlinked and made current, even when no current entry existed.
		/// </summary>
		public void RemoveObject(string key, bool restoreSuperceded)
		{
			if (m_Objects.ContainsKey(key))
				m_Objects.Remove(key);

			if (restoreSuperceded
				&& m_Superceded.ContainsKey(key))
			{
				ObjectDefinition mySupercession = m_Superceded[key];
				if (mySupercession.m_Supercedes != null)
				{
					m_Superceded[key] = mySupercession.m_Supercedes;
				}
				else
					m_Superceded.Remove(key);
				mySupercession.m_Supercedes = null;
				m_Objects[key] = mySupercession;
			}
		}

		public void RemoveObjectWithDefinition(string key, Element definition, bool restoreSuperceded)
		{
			//NOTE: with compound statements, we now need a way to remove an object before
			//all the changes in the statement are known.
			//This method will remove up to all instances of the object with that definition from
			//our collection.
			while (m_Objects.ContainsKey(key))
			{
				// Removal repeats while the current entry still carries this definition, so
				// repeated declarations by one definition are all undone. For example, current X,
				// history X then Y ends with Y current.
				if (m_Objects[key].m_Definition != definition)
					break;

				//object exists and was added b this definition
				m_Objects.Remove(key);

				if (!restoreSuperceded)
					break;
				if (m_Superceded.ContainsKey(key))
				{
					ObjectDefinition mySupercession = m_Superceded[key];
					if (mySupercession.m_Supercedes != null)
					{
						m_Superceded[key] = mySupercession.m_Supercedes;
					}
					else
						m_Superceded.Remove(key);
					mySupercession.m_Supercedes = null;
					m_Objects[key] = mySupercession;
				}
			}

			//now remove the given definition from the superceded collection...
			if (m_Superceded.ContainsKey(key))
			{
				ObjectDefinition previousObject = m_Superceded[key];
				ObjectDefinition leader = null;

				// Unlinks every remaining history node with this definition. leader is the last
				// node kept; until one is kept, the dictionary's head itself is advanced instead.
				while (previousObject != null)
				{
					if (previousObject.m_Definition == definition)
					{
						if (leader != null)
						{
							leader.m_Supercedes = previousObject.m_Supercedes;
						}
						else if (previousObject.m_Supercedes != null)
						{
							m_Superceded[key] = previousObject.m_Supercedes;
						}
						else
							m_Superceded.Remove(key);
					}
					else
					{
						leader = previousObject;
					}

					previousObject = previousObject.m_Supercedes;
				}
			}
		}

		public void Reset()
		{
			// Drops all current entries and all history at once.
			m_Objects = new Dictionary<string, ObjectDefinition>();
			m_Superceded = new Dictionary<string, ObjectDefinition>();
		}
	}
}
