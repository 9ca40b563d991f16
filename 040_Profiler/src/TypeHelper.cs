using System;
using System.Reflection;
using C5;

/// <summary>
/// Provides utility methods for handling of types.
/// </summary>
internal class TypeHelper
{
	#region Interface/Class property resolution

	/// <summary>
	/// Set of types that are considered 'primitive' types.
	/// </summary>
	private static readonly ICollection<Type> baseTypes;


	static TypeHelper()
	{
		baseTypes = new HashSet<Type>();
		baseTypes.Add(typeof (byte));
		baseTypes.Add(typeof (sbyte));
		baseTypes.Add(typeof (short));
		baseTypes.Add(typeof (ushort));
		baseTypes.Add(typeof (int));
		baseTypes.Add(typeof (uint));
		baseTypes.Add(typeof (long));
		baseTypes.Add(typeof (ulong));
		baseTypes.Add(typeof (float));
		baseTypes.Add(typeof (decimal));
		baseTypes.Add(typeof (double));
		baseTypes.Add(typeof (bool));
		baseTypes.Add(typeof (string));
	}


	/// <summary>
	/// Checks the given type to see if it's a primitive type (including decimal and string).
	/// </summary>
	/// <param name="t">The type to evaluate</param>
	/// <returns><c>true</c> if the given type is considered a base type, false otherwise.</returns>
	internal static bool IsPrimitiveType(Type t)
	{
		return baseTypes.Contains(t);
	}


	private static void GetDeclaredPropertiesInternal(
		IDictionary<string, PropertyInfo> overrideTypeProps,
		Type t,
		IList<PropertyInfo> result,
		ICollection<string> namesSeenTracker)
	{
		// Exit criteria
		const BindingFlags flagSet = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public;
		if (overrideTypeProps == null || t == null)
			return;

		PropertyInfo[] props = t.GetProperties(flagSet);
		if (props != null)
		{
			foreach (PropertyInfo propInfo in props)
			{
				string name = propInfo.Name;
				if (!namesSeenTracker.Contains(name))
				{
					namesSeenTracker.Add(name);
					PropertyInfo match;
					overrideTypeProps.Find(name, out match);
					PropertyInfo source = propInfo;
					if (match != null)
					{
						// Whenever the override type defines a matching property, that
						// property decides whether this one can be read and written.
						source = match;
					}
					if (source != null && source.CanRead && source.CanWrite)
					{
						result.Add(propInfo);
					}
				}
			}
		}

		// Visit all the base classes.
		if (!t.IsInterface)
		{
			GetDeclaredPropertiesInternal(overrideTypeProps, t.BaseType, result, namesSeenTracker);
		}
		else
		{
			Type[] interfaces = t.GetInterfaces();
			foreach (Type interfaceType in interfaces)
			{
				if (interfaceType != t)
					GetDeclaredPropertiesInternal(overrideTypeProps, interfaceType, result, namesSeenTracker);
			}
		}
	}

	/// <summary>
	/// Resolves the readable and writable public instance properties of a type, walking its base
	/// classes or inherited interfaces, with the first property seen for each name taking precedence.
	/// </summary>
	internal static IList<PropertyInfo> GetSettableProperties(Type overrideType, Type t)
	{
		IDictionary<string, PropertyInfo> overrideTypeProps = new HashDictionary<string, PropertyInfo>();
		if (overrideType != null)
		{
			PropertyInfo[] props = overrideType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			foreach (PropertyInfo propInfo in props)
			{
				overrideTypeProps[propInfo.Name] = propInfo;
			}
		}

		IList<PropertyInfo> result = new LinkedList<PropertyInfo>();
		ICollection<string> namesSeenTracker = new HashSet<string>();
		GetDeclaredPropertiesInternal(overrideTypeProps, t, result, namesSeenTracker);
		return result;
	}

	#endregion
}
