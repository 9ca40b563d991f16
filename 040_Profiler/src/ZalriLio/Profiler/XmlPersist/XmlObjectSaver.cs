using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using C5;

namespace ZalriLio.Profiler.XmlPersist
{
	/// <summary>
	/// Provides functionality to save objects to various forms through an XML serialization.
	/// </summary>
	public class XmlObjectSaver
	{
		private TypeMap typeMap;
		public XmlObjectSaver() : this(new TypeMap())
		{}
		public XmlObjectSaver(TypeMap typeMap)
		{
			TypeMap = typeMap;
		}

		/// <summary>
		/// The type map to use during saving to change type names from one type to another (to substitute write only properties)
		/// </summary>
		public TypeMap TypeMap
		{
			get { return typeMap; }
			set { typeMap = (value == null) ? new TypeMap() : value; }
		}

		private void DumpAllProperties(Type directProp, object obj, XmlWriter writer)
		{
			// Go through all declared properties, resolving types correctly forward and backwards
			Type sourceType = obj.GetType();
			IList<PropertyInfo> properties = TypeHelper.GetSettableProperties(directProp, directProp);
			IList<PropertyInfo> sourceProperties = TypeHelper.GetSettableProperties(directProp, sourceType);
			IDictionary<string, PropertyInfo> sourcePropertyMap = new HashDictionary<string, PropertyInfo>();
			foreach (PropertyInfo sourceProperty in sourceProperties)
			{
				sourcePropertyMap[sourceProperty.Name] = sourceProperty;
			}
			foreach (PropertyInfo prop in properties)
			{
				if (prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0)
				{
					PropertyInfo match;
					sourcePropertyMap.Find(prop.Name, out match);
					if (match != null && match.CanRead)
					{
						writer.WriteStartElement("Property");
						writer.WriteAttributeString("Name", prop.Name);

						Save(match.GetValue(obj, null), writer);

						writer.WriteEndElement(); // </Property>
					}
				}
			}
		}
		public void Save(object obj, XmlWriter writer)
		{
			if (obj == null)
			{
				writer.WriteElementString("NullValue", null);
				return;
			}

			Type objType = obj.GetType();
			Type writeType = TypeMap[objType];

			Type enumeratedType = typeof(IEnumerable);
			bool isPrimitiveType = TypeHelper.IsPrimitiveType(writeType);
			if (writeType.IsEnum || isPrimitiveType)
			{
				// Short-circuit out with the ToString serialized value.
				writer.WriteStartElement("Object");
				string type = writeType.FullName;
				StringBuilder typeBuilder = new StringBuilder(type);
				if (!isPrimitiveType)
				{
					string asmName = writeType.Assembly.GetName().Name;
					if (asmName != "mscorlib")
					{
						// Dirty little hack to fix up assembly load issues with enums
						typeBuilder.Append(',');
						typeBuilder.Append(asmName);
					}
				}

				writer.WriteAttributeString("Type", typeBuilder.ToString());
				writer.WriteString(obj.ToString());
				writer.WriteEndElement();
			}
			else
			{
				// Dump an object tree as it's a super primative

				// First dump, it's collection type if it's enumerable
				if (enumeratedType.IsAssignableFrom(writeType))
				{
					writer.WriteStartElement("Collection");

					IEnumerable collection = (IEnumerable) obj;
					foreach (object value in collection)
					{
						writer.WriteStartElement("CollectionValue");
						Save(value, writer);
						writer.WriteEndElement(); // </CollectionValue>
					}

					writer.WriteEndElement(); // </Collection>
				}
				else
				{
					writer.WriteStartElement("Object");
					StringBuilder typeBuilder = new StringBuilder(writeType.FullName);
					typeBuilder.Append(',');
					typeBuilder.Append(writeType.Assembly.GetName().Name);
					writer.WriteAttributeString("Type", typeBuilder.ToString());
					// Dump all the serialized properties.
					DumpAllProperties(writeType, obj, writer);
					writer.WriteEndElement(); // </Object>
				}
			}

			// Clear the dirty flag on anything saved
			IDirtySupport asDirty = obj as IDirtySupport;
			if (asDirty != null)
			{
				asDirty.ClearDirtyFlag();
			}
		}
		public void Save(object obj, TextWriter writer)
		{
			XmlTextWriter xmlWriter = null;
			try
			{
				xmlWriter = new XmlTextWriter(writer);
				xmlWriter.Formatting = Formatting.Indented;
				Save(obj, xmlWriter);
				xmlWriter.Close();
				xmlWriter = null;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (xmlWriter != null)
				{
					try
					{
						xmlWriter.Close();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
		public void Save(object obj, Stream output)
		{
			TextWriter writer = null;
			try
			{
				writer = new StreamWriter(output);
				Save(obj, writer);
				writer.Dispose();
				writer = null;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (writer != null)
				{
					try
					{
						writer.Dispose();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
		public void Save(object obj, string filename)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
				Save(obj, fs);
				fs.Dispose();
				fs = null;
			}
			finally
			{
				// ReSharper disable EmptyGeneralCatchClause
				if (fs != null)
				{
					try
					{
						fs.Dispose();
					}
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}
		public string SaveToString(object obj)
		{
			StringWriter writer = null;
			try
			{
				writer = new StringWriter();
				Save(obj, writer);
				writer.Flush();
				string result = writer.ToString();
				writer.Dispose();
				writer = null;
				return result;
			}
			finally
			{
				if (writer != null)
				{
					try
					{
						writer.Dispose();
					}
					// ReSharper disable EmptyGeneralCatchClause
					catch (Exception)
					{
						// Eat any exceptions closing a stream we're bailing on due to another failure.
					}
					// ReSharper restore EmptyGeneralCatchClause
				}
			}
		}
	}
}
