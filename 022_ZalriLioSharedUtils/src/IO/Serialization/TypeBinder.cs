using System;
using System.Collections.Generic;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// A class which maps type objects to their string names and vice-versa. This allows the serializer
	/// code to replace full type names in the serialized document with type names of a shorter name.
	/// The name a type is mapped to is global in the serialized dataset, but they do not assume a
	/// fixed string.
	/// </summary>
	internal sealed class TypeBinder : ISerializeTypeBinder {
		/// <summary>
		/// Add a named type to the type binder. 
		/// </summary>
		/// <param name="name">The alternative name for the type.</param>
		/// <param name="type">The type to map.</param>
		public void AddType(string name, Type type) {
			// A name can only be mapped to one type, but may be mapped twice to the same type.
			if (!m_MapString2Type.ContainsKey(name) && !m_MapType2String.ContainsKey(type)) {
				// The name and type are both new.
				m_MapString2Type.Add(name, type);
				// Both dictionaries are updated together so that each direction always resolves
				// back to the other.
				m_MapType2String.Add(type, name);
			} else if (!m_MapString2Type.ContainsKey(name) || m_MapString2Type[name] != type || !m_MapType2String.ContainsKey(type) || m_MapType2String[type] != name) {
				// One of the mappings is new, one of them already exists. It is probably a programming
				// error, so we throw.
				if (m_MapString2Type.ContainsKey(name))
					throw new ArgumentException( String.Format( "A name/type {0}/{1}. Name is already registered with type '{2}'", name, type.FullName, m_MapString2Type[ name ].FullName ) );
				// Reached only when the name is unknown to the name map but the type is already
				// registered; the message reports the existing name.
				throw new ArgumentException( String.Format( "A name/type {0}/{1}. Type is already registered with name '{2}'", name, type.FullName, m_MapType2String[ type ] ) );
			}
		}

		/// <summary>
		/// Resolve a string name to type.
		/// </summary>
		/// <param name="name">The string representation of a name.</param>
		/// <returns>The type object for the given name. If the name is invalid, the default value for
		/// Type is returned, which is null.</returns>
		public Type ResolveName(string name) {
			Type result;
			// On a miss TryGetValue leaves result as null, and no exception is thrown; a null name
			// throws from the dictionary.
			m_MapString2Type.TryGetValue(name, out result);
			return result;
		}

		/// <summary>
		/// Resolve a type to string.
		/// </summary>
		/// <param name="type">The type represented.</param>
		/// <returns>The name of the type. If the type is not found, the default string name is
		/// returned, which is null.</returns>
		public string ResolveType(Type type) {
			string result;
			// A null type throws from the dictionary rather than returning null.
			m_MapType2String.TryGetValue(type, out result);
			return result;
		}

		#region Private Data

		/// <summary>
		/// A duplicate call with the same name and type passes both checks in AddType and changes
		/// nothing.
		/// </summary>
		private readonly IDictionary<string, Type> m_MapString2Type = new Dictionary<string, Type>();
		private readonly IDictionary<Type, string> m_MapType2String = new Dictionary<Type, string>();

		#endregion
	}
}
