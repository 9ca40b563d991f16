using System;
using C5;

namespace ZalriLio.Profiler.XmlPersist
{
	/// <summary>
	/// Maintains a map from type to type for XML serialization type transformations.
	/// </summary>
	public class TypeMap
	{
		private static void CheckType(Type t)
		{
			if (t == null)
			{
				throw new ArgumentNullException("source", "Source type may not be null when accessing type map.");
			}
		}


        private IDictionary<Type, Type> _typeAssocMap = new HashDictionary<Type, Type>();


		/// <summary>
		/// This indexer gets and sets the transform type mapping for a given type.
		/// If a 'set' value is null it will delete any existing mapping for the given source type.
		/// </summary>
		/// <param name="source">The source type to set/get the transformation to/from.</param>
		/// <returns>The type to transform the given type to when saving.</returns>
		public Type this[Type source]
		{
			get
			{
				CheckType(source);
                Type type;
                _typeAssocMap.Find(source, out type);
			    if (type == null)
					return source;
				return type;
			}
			set
			{
				CheckType(source);
				if (value != null)
				{
                    _typeAssocMap[source] = value;
				}
                else if (_typeAssocMap.Contains(source))
				{
					_typeAssocMap.Remove(source);
				}
			}
		}
	}
}
