/*
 * Writes an object graph to XML by reflection and reads such XML back into objects. Each value
 * becomes an Object element whose Type attribute names its type. Primitives and strings become
 * text, arrays become child Object elements, IXmlSpitter instances write through their own ToXml,
 * and anything else becomes Field elements, walked up the base-class chain. Each nested value gets
 * a child spitter linked to its parent, so the chain of parents is the path from the root and is
 * used to skip cycles. Deserialize walks the same shapes with one reader-driven scanner, resolving
 * type names against the loaded assemblies and filling fields of objects created without running
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Reflection;
using C5;

namespace ZalriLio.Profiler.Util
{
	public class DefaultXmlSpitter : IXmlSpitter
	{
		private readonly object _objToSpit;
		/// <summary>
		/// Spitter of the enclosing value, null at the root; IsOnPath follows this link upward.
		/// </summary>
		private readonly DefaultXmlSpitter _parent;

		public DefaultXmlSpitter(object obj)
		{
			_objToSpit = obj;
		}

		private DefaultXmlSpitter(object obj, DefaultXmlSpitter parent)
		{
			_objToSpit = obj;
			_parent = parent;
		}

		/// <summary>
		/// Walks from this spitter up through its parents, comparing by reference, so a value
		/// already being written higher up is detected. The same object in two sibling branches is
		/// still written twice.
		/// </summary>
		private bool IsOnPath(object obj)
		{
			for (DefaultXmlSpitter s = this; s != null; s = s._parent)
				if (ReferenceEquals(s._objToSpit, obj))
					return true;
			return false;
		}

		#region IXmlSpitter Members

		/// <summary>
		/// Type tests run in order: primitive or string first, then array, then IXmlSpitter, then
		/// reflected fields. Null array elements are skipped, so an array containing nulls reads
		/// back shorter. An IXmlSpitter value writes its content inside the Object element opened
		/// here.
		/// </summary>
		public void ToXml(XmlWriter writer)
		{
			Type objToSpitType = _objToSpit.GetType();

			writer.WriteStartElement("Object");
			writer.WriteAttributeString("Type", GetTypeName(objToSpitType));

			if (objToSpitType.IsPrimitive || objToSpitType.FullName == "System.String")
			{
				writer.WriteString(_objToSpit.ToString());
			}
			else if (objToSpitType.IsArray)
			{
				foreach (object obj in (Array) _objToSpit)
					if (obj != null)
					{
						IXmlSpitter spitter = (obj as IXmlSpitter) ?? new DefaultXmlSpitter(obj, this);
						spitter.ToXml(writer);
					}
			}
			else if (_objToSpit is IXmlSpitter)
			{
				((IXmlSpitter) _objToSpit).ToXml(writer);
			}
			else
			{
				// Go to each field and try to spit it out
				WriteFields(writer, objToSpitType, 0);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one Field element per field of type t that is non-null, not a delegate and not
		/// already on the path. It then recurses into the base type one level higher, stopping
		/// before System.Object. The level becomes that many "base." prefixes on the name, e.g. a
		/// field x read from the grandparent type is written as base.base.x, and Deserialize strips
		/// the prefixes to find that type again.
		/// </summary>
		private void WriteFields(XmlWriter writer, Type t, int level)
		{
			// Get all fields in this type
			foreach (FieldInfo fieldInfo in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
														BindingFlags.NonPublic | BindingFlags.FlattenHierarchy))
			{
				object fieldObj = fieldInfo.GetValue(_objToSpit);
				if (fieldObj != null && !typeof (MulticastDelegate).IsAssignableFrom(fieldObj.GetType()) && !IsOnPath(fieldObj))
				{
					writer.WriteStartElement("Field");
					writer.WriteAttributeString("Name",
												new StringBuilder().Insert(0, "base.", level).Append(fieldInfo.Name).
													ToString());

					// Fields always get a child spitter, even when the value implements
					// IXmlSpitter, so the value still gets its own Object wrapper and a link to
					// this parent.
					IXmlSpitter spitter = new DefaultXmlSpitter(fieldObj, this);
					spitter.ToXml(writer);

					writer.WriteEndElement();
				}
			}

			// Get the fields in the base class
			if (t.BaseType != null && t.BaseType != typeof (object))
			{
				WriteFields(writer, t.BaseType, level + 1);
			}
		}

		#endregion

		/// <summary>
		/// Full names of generic types embed the assembly-qualified names of their arguments. Each
		/// one is replaced, recursively, by the argument's own shortened name, e.g. a list of int
		/// ends up with [[System.Int32]] as its argument list.
		/// </summary>
		private static string GetTypeName(Type type)
		{
			string typename = type.FullName;

			// write type name for generics arguments
			foreach (Type typeArgument in type.GetGenericArguments())
				typename = typename.Replace(typeArgument.AssemblyQualifiedName, GetTypeName(typeArgument));

			return typename;
		}

		public string ToXml()
		{
			return XmlSpitterHelper.ToXml(this);
		}

		/// <summary>
		/// Reads the Object elements at the current level and keeps only the last one; returns null
		/// when none had a resolvable type.
		/// </summary>
		public static object DeserializeOne(XmlReader reader)
		{
			ArrayList<Object> list = Deserialize(reader);
			if (!list.IsEmpty)
				return list.Last;
			return null;
		}

		/// <summary>
		/// Reverses GetTypeName. When the name has a bracketed part, the first inner [..] group
		/// with balanced brackets is treated as a generic argument name. That name is resolved
		/// recursively and replaced by its assembly-qualified name, and if the text changed, the
		/// whole name is resolved again. The final name is looked up in every loaded assembly in
		/// turn; the first match wins, and null means no assembly knows it.
		/// </summary>
		private static Type GetTypeFromName(string typename)
		{
			// Is it an array? We need to parse it in a different way
			Match arrayMatch = Regex.Match(typename, @"\[(.*)](\[])");
			if (!arrayMatch.Success) arrayMatch = Regex.Match(typename, @"\[(.*)]");
			if (arrayMatch.Success)
			{
				Match contentMatch = Regex.Match(arrayMatch.Groups[1].Value, @"\[[^,\[]*(\[.*])?[^,]*]");

				// Skips a match whose brackets do not pair up, e.g. one cut short inside a nested
				// argument.
				if (contentMatch.Success && CountChar(contentMatch.Value, '[') == CountChar(contentMatch.Value, ']'))
				{
					Match contentMatch2 = Regex.Match(contentMatch.Value, @"\[(.*)]");
					string newTypename = typename.Replace(contentMatch2.Groups[1].Value,
					                                      GetTypeFromName(contentMatch2.Groups[1].Value).
					                                      	AssemblyQualifiedName);
					if (typename != newTypename) return GetTypeFromName(newTypename);
				}
			}

			Type type = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(typename);
				if (type != null) break;
			}

			return type;
		}

		private static int CountChar(string str, char ch)
		{
			int count = 0;
			foreach (char c in str)
				if (c == ch)
					count++;

			return count;
		}

		/// <summary>
		/// Receives the value of the matched attribute; it is called with the reader inside the
		/// matched element, or still on it when the element is empty.
		/// </summary>
		private delegate void AttributeCallback(string attributeValue);

		/// <summary>
		/// Collects one object per resolvable Object element at the current level, in document
		/// order. Each branch consumes only what its type needs, and the scanner stops at the first
		/// unrelated element or at the end tag of the enclosing element.
		/// </summary>
		public static ArrayList<Object> Deserialize(XmlReader reader)
		{
			ArrayList<Object> objects = new ArrayList<object>();

			OnMatchingElementAndAttributeDoAttributeValueAction(reader, "Object", "Type",
			                                                    delegate(string typeName)
			                                                    	{
			                                                    		Type objectType =
			                                                    			GetTypeFromName(typeName);
			                                                    		if (objectType != null)
			                                                    		{
			                                                    			// Is it an IXmlSpitter? If so, it has a constructor that reads directly from the xml
			                                                    			if (typeof (IXmlSpitter).IsAssignableFrom(objectType))
			                                                    			{
			                                                    				// Such types must provide a constructor taking the
			                                                    				// XmlReader, which reads its own content; without
			                                                    				// one, NotImplementedException is thrown.
			                                                    				ConstructorInfo constructor =
			                                                    					objectType.GetConstructor(
			                                                    						new Type[] {typeof (XmlReader)});
			                                                    				if (constructor != null)
			                                                    				{
			                                                    					objects.Add(constructor.
			                                                    					            	Invoke(new object[] {reader}));
			                                                    				}
			                                                    				else
			                                                    				{
			                                                    					throw new NotImplementedException(
			                                                    						"This IXmlSpitter has no constructor that takes an XmlReader");
			                                                    				}
			                                                    			}
			                                                    			else
			                                                    				// Is it a string? Just get the innertext
			                                                    				if (objectType.FullName == "System.String")
			                                                    				{
			                                                    					// After the start tag has been consumed, the reader
			                                                    					// sits on the text node, so Value is the string
			                                                    					// content.
			                                                    					objects.Add(reader.Value);
			                                                    				}
			                                                    				else
			                                                    					// Is it a primitive? Call its Parse method
			                                                    					if (objectType.IsPrimitive)
			                                                    					{
			                                                    						// Primitive text is parsed with the type's static
			                                                    						// Parse(string), e.g. "42" with type System.Int32
			                                                    						// becomes the int 42.
			                                                    						MethodInfo parseMethod = objectType.GetMethod("Parse",
			                                                    						                                              new Type
			                                                    						                                              	[] {typeof (string)});
			                                                    						if (parseMethod != null)
			                                                    							objects.Add(parseMethod.Invoke(null,
			                                                    							                               new object[]
			                                                    							                               	{reader.
			                                                    							                               		Value}));
			                                                    					}
			                                                    					else
			                                                    						// Is it an array? We need to create one now and manually populate it
			                                                    						if (objectType.IsArray)
			                                                    						{
			                                                    							// Child Object elements are read recursively and
			                                                    							// copied into a new array of the element type, so
			                                                    							// its length equals the number of elements read
			                                                    							// back.
			                                                    							if (!reader.IsEmptyElement)
			                                                    							{
			                                                    								ArrayList<object> list = Deserialize(reader);
			                                                    								Array array = Array.CreateInstance(
			                                                    									objectType.GetElementType(),
			                                                    									list.Count);

			                                                    								for (int i = 0; i < list.Count; i++)
			                                                    									array.SetValue(list[i], i);

			                                                    								objects.Add(array);
			                                                    							}
			                                                    							else
			                                                    							{
			                                                    								// An empty Object element yields a zero-length array
			                                                    								// of the element type.
			                                                    								objects.Add(Array.CreateInstance(
			                                                    								            	objectType.GetElementType(), 0));
			                                                    							}
			                                                    						}
			                                                    						else
			                                                    						{
			                                                    							// Do our best....
			                                                    							object thisObject =
			                                                    								FormatterServices.
			                                                    									GetUninitializedObject(objectType);

			                                                    							// Each Field element's Name selects the field to
			                                                    							// set. Every leading "base." moves the search one
			                                                    							// BaseType up, matching the prefixes WriteFields
			                                                    							// adds. The field value is the last Object inside
			                                                    							// the Field element, and unknown field names are
			                                                    							// skipped.
			                                                    							OnMatchingElementAndAttributeDoAttributeValueAction
			                                                    								(reader, "Field", "Name",
			                                                    								 delegate(string attributeValue)
			                                                    								 	{
			                                                    								 		Type searchType = objectType;
			                                                    								 		while (attributeValue.
			                                                    								 		       	StartsWith("base."))
			                                                    								 		{
			                                                    								 			attributeValue =
			                                                    								 				attributeValue.Remove(0, 5);
			                                                    								 			searchType = searchType.BaseType;
			                                                    								 		}

			                                                    								 		FieldInfo fieldInfo =
			                                                    								 			searchType.
			                                                    								 				GetField(attributeValue,
			                                                    								 				         BindingFlags.
			                                                    								 				         	Instance |
			                                                    								 				         BindingFlags.Public |
			                                                    								 				         BindingFlags.
			                                                    								 				         	NonPublic |
			                                                    								 				         BindingFlags.
			                                                    								 				         	FlattenHierarchy);
			                                                    								 		if (fieldInfo != null)
			                                                    								 			fieldInfo.SetValue(
			                                                    								 				thisObject, DeserializeOne(reader));
			                                                    								 	});

			                                                    							objects.Add(thisObject);
			                                                    						}
			                                                    		}
			                                                    		else
			                                                    		{
			                                                    			// Unresolved type: steps past one node and leaves
			                                                    			// the rest of the element's content to the scanner,
			                                                    			// which skips it node by node.
			                                                    			reader.Read();
			                                                    		}
			                                                    	});

			return objects;
		}

		/// <summary>
		/// Calls action for every selectElement that carries selectAttribute. A non-empty match is
		/// entered with ReadStartElement before the callback, so the callback reads its content; an
		/// empty match gets the callback while still on it and is then stepped over. Other elements
		/// are skipped only inside a match; outside one, any other element or any end tag ends the
		/// scan and is left for the caller. An initial None state reads to the first node, but
		/// after a match, None means the input is exhausted.
		/// </summary>
		private static void OnMatchingElementAndAttributeDoAttributeValueAction(XmlReader reader, string selectElement,
		                                                                        string selectAttribute, AttributeCallback action)
		{
			bool inside = false;
			bool matched = false;

			while (true)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == selectElement)
						{
							string attributeValue = reader.GetAttribute(selectAttribute);
							if (attributeValue != null)
							{
								if (!reader.IsEmptyElement)
								{
									inside = matched = true;
									reader.ReadStartElement(selectElement, "");
									action(attributeValue);
								}
								else
								{
									action(attributeValue);
									reader.Read();
								}
							}
							else
							{
								reader.Read();
							}
						}
						else if (inside)
						{
							reader.Read();
						}
						else
						{
							return;
						}
						continue;
					case XmlNodeType.EndElement:
						if (inside)
						{
							if (reader.LocalName == selectElement)
							{
								inside = false;
							}
							reader.Read();
						}
						else
						{
							return;
						}
						continue;
					case XmlNodeType.None:
						if (matched)
							return;
						reader.Read();
						continue;
					default:
						reader.Read();
						continue;
				}
			}
		}
	}
}
