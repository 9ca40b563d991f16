/*
 * Writes ISerializable object graphs to XML and reads them back. Serialize gets each object's
 * SerializationInfo, from a surrogate or from the object itself, and writes one element per entry:
 * simple values and enums as text, arrays as a container with element type and count,
 * EncryptedObject values as flagged ciphertext, and nested objects recursively with type and
 * version attributes. Deserialize walks the XPath tree, tells these shapes apart by their
 * attributes, and rebuilds each object by calling a constructor or a surrogate. Binder must be set
 * before either direction runs, because it maps types to the names in the type attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.XPath;

namespace ZalriLio.Shared.Utils.IO.Serialization
{
    /// <summary>
    /// Serializes and deserializes objects implementing System.Runtime.Serialization.ISerializable
    /// as an XML representation.
    /// </summary>
    public sealed class XmlFormatter : IFormatter
    {
        /// <summary>
        /// One converter shared by every instance. It backs SerializationInfo's typed getters and
        /// coerces values to declared types in both directions.
        /// </summary>
        private static readonly XmlFormatterConverter s_Formatter = new XmlFormatterConverter();
        /// <summary>
        /// Entry keys that callers put into SerializationInfo. NODE_NAME gives a top-level element
        /// its tag, VERSION becomes the version attribute, and EXTRA_ATTRIBUTES, an IEnumerable of
        /// string pairs, becomes further attributes.
        /// </summary>
        public const string NODE_NAME = "name";
        public const string VERSION = "version";
        public const string EXTRA_ATTRIBUTES = "extraAttrs";
        /// <summary>
        /// Attribute names that the formatter writes and reads itself. ENCRYPTED marks ciphertext,
        /// and ELEMENT_TYPE and ELEMENT_COUNT mark array containers.
        /// </summary>
        private const string TYPE = "type";
        private const string ELEMENT_TYPE = "elementType";
        private const string ELEMENT_COUNT = "elementCount";
        private const string ENCRYPTED = "encrypted";

        /// <summary>
        /// Initializes a new instance of the XmlFormatter class.
        /// </summary>
        /// <param name="binder">An XmlTypeBinder used for binding types between the type system and XML.</param>
        public XmlFormatter(XmlTypeBinder binder)
        {
            Binder = binder;
        }

        /// <summary>
        /// Gets the XmlTypeBinder used for binding types between the type system and XML.
        /// </summary>
        public XmlTypeBinder Binder { get; set; }

        /// <summary>
        /// Gets or sets the StreamingContext for serialization.
        /// </summary>
        public StreamingContext Context { get; set; }

        /// <summary>
        /// Gets or sets a surrogate selector for serialization.
        /// </summary>
        public ISurrogateSelector SurrogateSelector { get; set; }

        /// <summary>
        /// Gets or sets a serialization binder (which implements XmlTypeBinder).
        /// </summary>
        SerializationBinder IFormatter.Binder
        {
            get { return Binder; }
            set
            {
                var binder = value as XmlTypeBinder;
                // Null is accepted and clears Binder. Any non-null binder that is not an
                // XmlTypeBinder is refused.
                if (value != null && binder == null)
                {
                    throw new ArgumentException("Binder must be an XmlTypeBinder");
                }
                Binder = binder;
            }
        }

        /// <summary>
        /// Serializes an object as an XML document.
        /// </summary>
        /// <param name="filename">The XML document to create.</param>
        /// <param name="graph">The object to serialize.</param>
        public void Serialize(string filename, object graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            using (var writer = XmlWriter.Create(filename))
            {
                writer.WriteStartDocument();
                Serialize(writer, graph);
            }
        }

        /// <summary>
        /// Serializes an object as an XML document.
        /// </summary>
        /// <param name="serializationStream">The stream to write the serialized object to.</param>
        /// <param name="graph">The object to serialize.</param>
        public void Serialize(Stream serializationStream, object graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            using (var writer = XmlWriter.Create(serializationStream))
            {
                writer.WriteStartDocument();
                Serialize(writer, graph);
            }
        }

        /// <summary>
        /// Serializes an object and its descendants using an XmlWriter.
        /// </summary>
        /// <param name="writer">An XmlWriter to write to.</param>
        /// <param name="graph">The object to serialize.</param>
        public void Serialize(XmlWriter writer, object graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (Binder == null)
            {
                throw new InvalidOperationException("Binder must be assigned before objects can be serialized");
            }

            // Only the root needs a name entry. Nested entries take their element name from their
            // entry key.
            var info = GetSerializationInfo(graph, graph.GetType());

            string name;
            try
            {
                name = info.GetString(NODE_NAME);
            }
            catch (System.Runtime.Serialization.SerializationException ex)
            {
                throw new SerializationException("A top-level type must have a name value", ex);
            }
            catch (InvalidCastException ex)
            {
                throw new SerializationException("The name value is not convertible to a string", ex);
            }

            // The name entry also stays in info, so the loop in the private Serialize writes it
            // again as a child element.
            writer.WriteStartElement(name);
            Serialize(writer, info, graph.GetType());
            writer.WriteEndElement();
        }

        private void Serialize(XmlWriter writer, SerializationInfo info, Type objType)
        {
            // Note that this node's name does not exist here.  It has already been set by the parent node, or
            // is a top-level object.
            writer.WriteAttributeString(TYPE, Binder.BindToName(objType).Item2);

            try
            {
                // Objects without a version entry are written as version 1, and
                // DeserializeReferenceType puts the attribute back under the same key.
                writer.WriteAttributeString(VERSION, info.GetString(VERSION));
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                writer.WriteAttributeString(VERSION, "1");
            }

            try
            {
                // A missing entry (SerializationException) or a value of another type
                // (InvalidCastException) means no extra attributes. On reading, these attribute
                // values become constructor arguments in document order.
                foreach (var pair in (IEnumerable<KeyValuePair<string, string>>)info.GetValue(EXTRA_ATTRIBUTES,
                    typeof(IEnumerable<KeyValuePair<string, string>>)))
                {
                    writer.WriteAttributeString(pair.Key, pair.Value);
                }
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // Nothing to do - there are no extra attributes to write
            }
            catch (InvalidCastException)
            {
                // Nothing to do - there are no extra attributes to write
            }

            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Skip version and extra attributes since we've already handled them
                if (enumerator.Name == VERSION || enumerator.Name == EXTRA_ATTRIBUTES)
                {
                    continue;
                }

                // A non-null element type marks an array entry. Each item becomes a child named by
                // its own type, so an int[] holding 3 and 5 is written as an element with
                // elementType int32 and elementCount 2 that contains
                // <int32>3</int32><int32>5</int32>.
                var elementType = enumerator.ObjectType.GetElementType();
                if (elementType != null)
                {
                    var array = (Array)enumerator.Value;
                    writer.WriteStartElement(enumerator.Name);
                    writer.WriteAttributeString(ELEMENT_TYPE, Binder.BindToName(elementType).Item2);
                    writer.WriteAttributeString(ELEMENT_COUNT, array.Length.ToString());
                    foreach (var item in array)
                    {
                        // Null items fall back to the declared element type, so the child still
                        // gets a bindable name.
                        var itemType = item != null ? item.GetType() : elementType;
                        WriteSingleEntry(writer, Binder.BindToName(itemType).Item2, item, itemType);
                    }
                    writer.WriteEndElement();
                }
                else
                {
                    WriteSingleEntry(writer, enumerator.Name, enumerator.Value, enumerator.ObjectType);
                }
            }
        }

        private void WriteSingleEntry(XmlWriter writer, string name, object value, Type type)
        {
            // Null becomes an empty element. Reading it back yields an empty string, which the
            // converter turns into null for class types other than string.
            if (value == null)
            {
                writer.WriteElementString(name, null);
                return;
            }

            // When the runtime type is not the declared type, the value is coerced first. For
            // example, a string declared as EncryptedObject is wrapped, and so encrypted, before
            // the checks below.
            if (!type.IsInstanceOfType(value))
            {
                value = s_Formatter.Convert(value, type);
            }

            // The fifteen IConvertible types listed in XmlTypeBinder, and all enums, are written
            // as invariant-culture text with no attributes. The missing attributes are how
            // Deserialize recognises them.
            if (XmlTypeBinder.SimpleTypes.Contains(type) || type.IsEnum)
            {
                writer.WriteElementString(name, s_Formatter.ToString(value));
                return;
            }

            // Ciphertext carries only the encrypted attribute, with no type or version, so reading
            // takes the encrypted branch instead of treating it as an object.
            if (value is EncryptedObject)
            {
                writer.WriteStartElement(name);
                writer.WriteAttributeString(ENCRYPTED, bool.TrueString);
                writer.WriteValue(value.ToString());
                writer.WriteEndElement();
                return;
            }
            
            // Anything else must implement ISerializable or have a surrogate. It recurses with the
            // declared type, not the runtime type, in its type attribute.
            var info = GetSerializationInfo(value, type);
            writer.WriteStartElement(name);
            Serialize(writer, info, type);
            writer.WriteEndElement();
        }

        private SerializationInfo GetSerializationInfo(object graph, Type objType)
        {
            var info = new SerializationInfo(objType, s_Formatter);
            ISerializationSurrogate surrogate;
            ISurrogateSelector surrogateSelector;
            // A surrogate from SurrogateSelector takes priority over the object's own
            // GetObjectData. CreateObject makes the same choice when reading.
            surrogate = SurrogateSelector != null ? SurrogateSelector.GetSurrogate(objType, Context, out surrogateSelector) : null;

            if (surrogate != null)
            {
                surrogate.GetObjectData(graph, info, Context);
            }
            else
            {
                var objInfo = graph as ISerializable;
                if (objInfo == null)
                {
                    throw new ArgumentException("object must implement ISerializable, or a surrogate must be provided");
                }
                objInfo.GetObjectData(info, Context);
            }
            return info;
        }

        private static XmlReaderSettings CreateReaderSettings()
        {
            // DTDs are refused and no resolver is set, so a document with a DTD throws instead of
            // being processed, and no external resources are fetched.
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        }

        /// <summary>
        /// Deserializes an object and its subobjects from an XML document.
        /// </summary>
        /// <param name="filename">The XML document to read from.</param>
        /// <returns>The deserialized object.</returns>
        public object Deserialize(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException("filename");
            }
            using (var reader = XmlReader.Create(filename, CreateReaderSettings()))
            {
                return Deserialize(new XPathDocument(reader));
            }
        }

        /// <summary>
        /// Deserializes an object and its subobjects from a data stream.
        /// </summary>
        /// <param name="serializationStream">The stream to read from.</param>
        /// <returns>The deserialized object.</returns>
        public object Deserialize(Stream serializationStream)
        {
            if (serializationStream == null)
            {
                throw new ArgumentNullException("serializationStream");
            }
            using (var reader = XmlReader.Create(serializationStream, CreateReaderSettings()))
            {
                return Deserialize(new XPathDocument(reader));
            }
        }

        /// <summary>
        /// Deserializes an object and its subobjects from an XPathNavigable.
        /// </summary>
        /// Typically, XPathNavigable is an XPathDocument.
        /// <param name="xpn">An XPathNavigable to read from.</param>
        /// <returns>The deserialized object.</returns>
        public object Deserialize(IXPathNavigable xpn)
        {
            if (xpn == null)
            {
                throw new ArgumentNullException("xpn");
            }
            if (Binder == null)
            {
                throw new InvalidOperationException("Binder must be assigned before objects can be deserialized");
            }
            var nav = xpn.CreateNavigator();
            // Moves from the document root to its first child, which is taken as the top-level
            // object.
            if (!nav.MoveToFirstChild())
            {
                throw new SerializationException("Input does not contain any XML elements");
            }
            return Deserialize(nav);
        }

        private object Deserialize(XPathNavigator nav)
        {
            // An element with no attributes is simple text that the caller coerces. A type or
            // version attribute means an object. Other attributes alone mean ciphertext or an
            // array.
            if (nav.HasAttributes)
            {
                string typeName;
                string version;
                var attrs = GetAttributes(nav, out typeName, out version);
                if (String.IsNullOrEmpty(typeName) && String.IsNullOrEmpty(version))
                {
                    // This is either an array or an EncryptedObject object
                    var encrypted = attrs.Find(kvp => kvp.Key == ENCRYPTED);
                    if (encrypted.Key == ENCRYPTED && encrypted.Value == bool.TrueString)
                    {
                        // This yields the plain string. A constructor that asks info for an
                        // EncryptedObject gets one from the converter, which encrypts the text
                        // again.
                        return EncryptedObject.Decrypt(nav.Value);
                    }

                    return DeserializeArray(nav, attrs);
                }

                return DeserializeReferenceType(nav, typeName, version, attrs);
            }

            // It is a framework type - use as is and let caller coerce
            return nav.Value;

        }

        private Array DeserializeArray(IXPathNavigable xpn, IEnumerable<KeyValuePair<string, string>> attributes)
        {
            Type elementType = null;
            // -1 marks a missing count. An explicit 0 is accepted and yields an empty array.
            var count = -1;
            foreach (var pair in attributes)
            {
                switch (pair.Key)
                {
                    case ELEMENT_TYPE:
                        elementType = Binder.BindToType(pair.Value);
                        break;
                    case ELEMENT_COUNT:
                        count = System.Convert.ToInt32(pair.Value);
                        break;
                }
            }
            if (elementType == null || count == -1)
            {
                throw new SerializationException("Could not find necessary attributes");
            }
            var nav = xpn.CreateNavigator();
            var result = Array.CreateInstance(elementType, count);
            var i = 0;
            if (nav.MoveToFirstChild())
            {
                do
                {
                    // Each child's tag is bound back to a type, so an <int32> child is converted
                    // from its text to Int32 before SetValue stores it.
                    var type = Binder.BindToType(nav.Name); //Should not need element base type
                    var element = s_Formatter.Convert(Deserialize(nav), type);
                    result.SetValue(element, i++);
                } while (nav.MoveToNext());
            }

            return result;
        }

        private object DeserializeReferenceType(IXPathNavigable xpn, string typeName, string version, IList<KeyValuePair<string, string>> attributes)
        {
            // The type attribute is resolved by name alone, matching what Serialize writes.
            var objType = Binder.BindToType(typeName);
            var info = new SerializationInfo(objType, s_Formatter);
            // Version is added first so the constructor can read it like any other entry. It is
            // null when only a type attribute was present.
            info.AddValue(VERSION, version);

            var nav = xpn.CreateNavigator();
            if (nav.MoveToFirstChild())
            {
                do
                {
                    // Child values are strings, arrays or rebuilt objects, and constructors
                    // convert the strings through info's typed getters. Two children with the same
                    // tag make AddValue throw.
                    info.AddValue(nav.Name, Deserialize(nav));
                } while (nav.MoveToNext());
            }

            return CreateObject(info, objType, GetAttributeValues(attributes));
        }

        private object CreateObject(SerializationInfo info, Type type, object[] extraArgs)
        {
            ISerializationSurrogate surrogate;
            ISurrogateSelector surrogateSelector;
            surrogate = SurrogateSelector != null ? SurrogateSelector.GetSurrogate(type, Context, out surrogateSelector) : null;

            object graph;
            if (surrogate != null)
            {
                // With a surrogate, the instance is built from the extra attribute values alone,
                // and the surrogate fills it and may return a different object.
                var obj = CreateInstance(type, extraArgs);
                graph = surrogate.SetObjectData(obj, info, Context, SurrogateSelector);
            }
            else
            {
                // Without a surrogate, the chosen constructor takes info and Context first and
                // then one string per extra attribute. For example, the attributes type, version
                // and mode="x" give the arguments (info, Context, "x").
                var args = new object[extraArgs.Length + 2];
                args[0] = info;
                args[1] = Context;
                Array.Copy(extraArgs, 0, args, 2, extraArgs.Length);
                graph = CreateInstance(type, args);
            }

            return graph;
        }

        private static object CreateInstance(Type type, object[] args)
        {
            try
            {
                return Activator.CreateInstance(type, BindingFlags.CreateInstance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, args, null);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the constructor's own exception instead of the reflection wrapper.
                throw ex.InnerException;
            }
        }

        private static List<KeyValuePair<string, string>> GetAttributes(IXPathNavigable xpn, out string typeName, out string version)
        {
            typeName = null;
            version = null;
            var nav = xpn.CreateNavigator();
            if (!nav.MoveToFirstAttribute())
            {
                // Callers check HasAttributes first, so this branch is not reached from
                // Deserialize.
                return null;
            }
            var extra = new List<KeyValuePair<string, string>>();
            do
            {
                switch (nav.Name)
                {
                    case TYPE:
                        typeName = nav.Value;
                        break;
                    case VERSION:
                        version = nav.Value;
                        break;
                    default:
                        // Every attribute other than type and version is kept in document order,
                        // including elementType, elementCount and encrypted.
                        extra.Add(new KeyValuePair<string, string>(nav.Name, nav.Value));
                        break;
                }
            } while (nav.MoveToNextAttribute());
            return extra;
        }

        private static string[] GetAttributeValues(IList<KeyValuePair<string, string>> attrs)
        {
            // Only values are kept and names are dropped, so constructor arguments are matched by
            // position.
            var result = new string[attrs.Count];
            for (var i = 0; i < attrs.Count; i++)
            {
                result[i] = attrs[i].Value;
            }
            return result;
        }
    }
}
