/*
 * Holds Function objects as a serializable collection and keeps a side map from SysobjectID to
 * function for lookup by ID. Each item is written with its own Serialize and read back through the
 * Function reader constructor. The reader constructor leaves the map unset, so
 * PatchUpAfterDeserialization must run before Add or GetFunctionFromID on a deserialized
 * collection. Two passes over collections built from scripts copy scale and precision from
 * user-defined types, and turn EXECUTE AS text into a kind and a user.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// This is a collection of <see cref="Function"/> objects
	/// </summary>
	public sealed class Functions : SerializableDatabaseObjectCollection<Function>, IPatchUpAfterDeserialization
	{
		/// <summary>
		/// Keyed by SysobjectID; if two functions share an ID, the later one replaces the earlier.
		/// </summary>
		Dictionary<int, Function> m_IDList;
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification="The Deserialize methods return a database object. These set the parent to be this istance which disposes "+
			"of the item when they are disposed. Also we cannot dispose here as we need to return to an the mPool stack in Deserialize")]
		internal Functions(NullableBinaryReader reader) : base(reader)
		{
		}
		//This is used internally to create the deserialized scripted version of the collection.
		internal Functions(bool caseSensitive) : base(caseSensitive)
		{
			m_IDList = new Dictionary<int, Function>();
		}
		internal Functions(bool caseSensitive, int count) : base(caseSensitive,count)
		{
			m_IDList = new Dictionary<int, Function>(count);
		}
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification="the precondition is checked by the callers of the function")]
		internal protected override void SerializeItem(Function value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}
		internal protected override Function DeserializeItem(NullableBinaryReader reader)
		{
			return new Function(reader);
		}
		/// <summary>
		/// Adds a <see cref="Function"/> to the collection
		/// </summary>
		/// <param name="value">The function to add to the collection</param>
		public override void Add(Function value)
		{
			base.Add(value);
			// Assigning by indexer rather than Add means a duplicate ID overwrites the entry
			// instead of throwing.
			m_IDList[value.SysobjectID] = value;
		}
		internal Function GetFunctionFromID(int id)
		{
			Function function;
			// An unknown ID gives null, not an exception.
			if (m_IDList.TryGetValue(id, out function))
				return function;
			else
				return null;
		}
		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			//recreate the ID list hashtables
			m_IDList = new Dictionary<int, Function>(this.Count);
			// Each item is patched against the database before its ID is read into the map.
			using (var enumerator = this.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
                    Function item = enumerator.Current;
					item.PatchUpAfterDeserialization(database);
					//we cannot call add as this will throw up the dependency checker.
					m_IDList[item.SysobjectID] = item;
				}
			}
			this.PatchUpAfterDeserialization();
		}
		internal void PostprocessScriptObjects(UserDefinedTypes userDefinedTypes)
		{
			EngineLogger.Engine.LogInformation("Populate Folder postprocessing udt scale and precision.");
			foreach (Function function in this)
			{
				// set a userdefinedtype scale and precision based on parameter
				foreach (Parameter p in function.Parameters)
				{
					// Only parameters typed Other are looked up; if no matching user-defined type
					// exists, scale and precision keep their current values.
					if (p.SqlType == SqlType.Other)
					{
						UserDefinedType udt = userDefinedTypes[p.TypeSchemaName, p.TypeName];
						if (udt != null)
						{
							p.Scale = udt.Scale;
							p.Precision = udt.Precision;
						}
					}
				}
				// check return type
				Parameter rp = function.ReturnParameter;
				// Same lookup for the return value, which may be absent.
				if (rp != null && rp.SqlType == SqlType.Other)
				{
					UserDefinedType udt = userDefinedTypes[rp.TypeSchemaName, rp.TypeName];
					if (udt != null)
					{
						rp.Scale = udt.Scale;
						rp.Precision = udt.Precision;
					}
				}
			}
		}
		internal void PostprocessScriptObjects(Users users)
		{
			EngineLogger.Engine.LogInformation("Populate Folder postprocessing functions.");
			foreach (Function function in this)
			{
				if (function.ExecuteAsFromScripts != null)
				{
					// Matching is exact and case-sensitive, so "DBO" takes the default branch and
					// is looked up as a user name.
					switch (function.ExecuteAsFromScripts)
					{
						case "dbo":
							function.ExecuteAsType = ExecuteAs.Dbo;
							break;
						case "guest":
							function.ExecuteAsType = ExecuteAs.Guest;
							break;
						default:
							function.ExecuteAs = users[function.ExecuteAsFromScripts];
							// A name with no matching user, such as "alice" absent from users,
							// leaves ExecuteAs null and falls back to Caller.
							function.ExecuteAsType = (function.ExecuteAs != null) ? ExecuteAs.User : ExecuteAs.Caller;
							break;
					}
					// Clearing the text makes a second pass skip this function through the null
					// check above.
					function.ExecuteAsFromScripts = null;
				}
			}
		}
	}
}
