using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ZalriLio.Profiler.XmlPersist
{
	/// <summary>
	/// Provides functionality for loading objects from XML streams.
	/// </summary>
	public class XmlObjectLoader
	{
        private MethodInfo FindAddMethod(Type type)
		{
			if (type == null)
				return null;

			MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (methods == null || methods.Length == 0)
				return FindAddMethod(type.BaseType);

			foreach (MethodInfo method in methods)
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name == "Add" && parameters != null && parameters.Length == 1)
				{
					return method;
				}
			}

			return FindAddMethod(type.BaseType);
		}
	
        private void SkipToClosingProperty(XmlReader reader)
		{
			while (reader.NodeType != XmlNodeType.EndElement || (reader.NodeType == XmlNodeType.EndElement && reader.LocalName != "Property"))
			{
				reader.Read();
			}
		}
		private object LoadInternal(XmlReader reader, AssemblyIndex assemblyMap)
		{
			ArrayList collection = null;
			object result = null;

			while (true)
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					switch (reader.LocalName)
					{
					case "Collection":
						collection = new ArrayList();
						if (reader.IsEmptyElement)
						{
							// Whoa, cowboy, don't fall off the horse
							reader.Read();
							goto returnResult;
						}
						break;

					case "CollectionValue":
						reader.Read();
						collection.Add(LoadInternal(reader, assemblyMap));
						continue;

					case "Object":
						string typeName = reader.GetAttribute("Type");
						if (typeName != null)
						{
                            Type loadType = assemblyMap.ResolveType(typeName);
							if (loadType != null)
							{
								if (loadType.IsEnum)
								{
                                    result = Enum.Parse(loadType, reader.ReadElementContentAsString("Object", ""));
									goto returnResult;
								}
								else if (loadType.FullName == "System.String")
								{
									result = reader.ReadElementContentAsString("Object", "");
									goto returnResult;
								}
								else if (TypeHelper.IsPrimitiveType(loadType))
								{
									MethodInfo parser = loadType.GetMethod("Parse", new Type[] {typeof(string)});
									if (parser != null)
									{
										result = parser.Invoke(null, new object[] {reader.ReadElementContentAsString("Object", "")});
										goto returnResult;
									}
								}
								else
								{
									ConstructorInfo constructor = loadType.GetConstructor(Type.EmptyTypes);
									if (constructor != null)
									{
										result = constructor.Invoke(null);
									}

									if (reader.IsEmptyElement)
									{
										reader.Read();
										goto returnResult;
									}
									reader.Read();
									continue;
								}
							}
						}

						// Failed to load an object instance, skip it.
						reader.Read();
						continue;

					case "Property":
						string propName = reader.GetAttribute("Name");
						if (propName != null && result != null)
						{
							Type parentType = result.GetType();
							PropertyInfo prop = parentType.GetProperty(propName);
							reader.Read();
							object propVal = LoadInternal(reader, assemblyMap);
							if (prop != null && prop.CanWrite)
							{
                                prop.SetValue(result, propVal, null);
								continue;
							}
							else if (prop != null)
							{
								Type propType = prop.PropertyType;
								if (propType != null
									&& typeof(IEnumerable).IsAssignableFrom(propType)
									&& !parentType.IsEnum
									&& !TypeHelper.IsPrimitiveType(propType)
									&& propVal is IEnumerable)
								{
									MethodInfo addMethod = FindAddMethod(propType);
									if (addMethod != null)
									{
										// A read only collection that we can add to.  Let's do so.
										object target = prop.GetValue(result, null);
										if (target != null)
										{
											foreach (object val in (IEnumerable)propVal)
											{
												addMethod.Invoke(target, new object[] {val});
											}
											continue;
										}
									}
								}
							}
						}

						// We've got a value that we can't assign
						SkipToClosingProperty(reader);
						continue;

					case "NullValue":
						reader.Read();
						goto returnResult;
					}
					break;

				case XmlNodeType.EndElement:
					switch (reader.LocalName)
					{
					case "Collection":
						reader.Read();
						goto returnResult;

					case "CollectionValue":
						reader.Read();
						continue;

					case "Object":
						reader.Read();
						goto returnResult;
					}
					break;
				}
				reader.Read();
			}

		returnResult:
			// Clear the dirty flag on anything loaded
			object objectToReturn = (collection == null) ? result : collection;
			IDirtySupport asDirty = objectToReturn as IDirtySupport;
			if (asDirty != null)
				asDirty.ClearDirtyFlag();
			return objectToReturn;
		}


		/// <summary>
		/// Loads an object from a live XmlReader.
		/// </summary>
		/// <param name="reader">The reader to load the object from.</param>
		/// <returns>The loaded object, if successful, <c>null</c> otherwise.</returns>
		public object Load(XmlReader reader)
		{
			return LoadInternal(reader, new AssemblyIndex());
		}
		/// <summary>
		/// Loads an object from a text stream.
		/// </summary>
		/// <param name="reader">The text stream to load the object from.</param>
		/// <returns>The loaded object, if successful, <c>null</c> otherwise.</returns>
		public object Load(TextReader reader)
		{
			XmlTextReader xmlReader = null;
			try
			{
				xmlReader = new XmlTextReader(reader);
				xmlReader.XmlResolver = null;
				object result = Load(xmlReader);
				xmlReader.Close();
				xmlReader = null;
				return result;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (xmlReader != null)
				{
					try
					{
						xmlReader.Close();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
		/// <summary>
		/// Loads an object from a binary stream.
		/// </summary>
		/// <param name="input">The binary stream to load the object from.</param>
		/// <returns>The loaded object, if successful, <c>null</c> otherwise.</returns>
		public object Load(Stream input)
		{
			StreamReader reader = null;
			try
			{
				reader = new StreamReader(input);
				object result = Load(reader);
				reader.Dispose();
				reader = null;
				return result;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (reader != null)
				{
					try
					{
						reader.Dispose();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
		/// <summary>
		/// Loads an object from a file.
		/// </summary>
		/// <param name="filename">The file to load the object from.</param>
		/// <returns>The loaded object, if successful, <c>null</c> otherwise.</returns>
		public object Load(string filename)
		{
			FileStream reader = null;
			try
			{
				reader = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
				object result = Load(reader);
				reader.Dispose();
				reader = null;
				return result;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (reader != null)
				{
					try
					{
						reader.Dispose();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
		/// <summary>
		/// Loads an object from a string.
		/// </summary>
		/// <param name="source">The string to load the object from.</param>
		/// <returns>The loaded object, if successful, <c>null</c> otherwise.</returns>
		public object LoadFromString(string source)
		{
			StringReader reader = null;
			try
			{
				reader = new StringReader(source);
				object result = Load(reader);
				reader.Dispose();
				reader = null;
				return result;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (reader != null)
				{
					try
					{
						reader.Dispose();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
	}
}
