/*
 * Writes a graph panel's data model as XML and reads it back in the same order: nodes, edges,
 * group membership, zoom percent and visible center. Saving numbers each named node with a
 * sequential internal ID, and edges and group members refer to nodes by that number; loading
 * rebuilds a map from those IDs to the nodes the factory creates. Properties marked with
 * PersisterAttribute are stored as custom properties through either the attribute's own serializer
 * or a table of serializers keyed by type, and the reflected property lists are cached per type.
 * After a load, a one-shot timer raises the panel's data-changed notification later, on the
 * panel's thread when that is needed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Timers;
using System.Xml;
using ZalriLio.DependencyViewer.Graph;
using Compression;

namespace App.Graph
{
	internal class GraphPersister
	{
		private const string ErrUnexpectedEndOfDocument = "ERR_UNEXPECTEDENDOFDOCUMENT";

		private const string ErrGroupNotImplemented = "ERR_IGROUPNOTNOTIMPLEMENTED";

		private const string ErrNodeIsNotGroup = "ERR_NODEISNOTGROUP";

		private const string ErrUnexpectedElement = "ERR_UNEXPECTEDELEMENT";

		private const string ErrUnexpectedEndElement = "ERR_UNEXPECTEDENDELEMENT";

		private const string ErrUnexpectedNodeType = "ERR_UNEXPECTEDNODETYPE";

		private const string ErrNoGetter = "ERR_NOGETTER";

		private const string ErrNoSetter = "ERR_NOSETTER";

		private const string ErrCannotPersist = "ERR_CANNOTPERSIST";

		private const string ErrInvalidCustomProperty = "ERR_INVALIDCUSTOMPROPERTY";

		private const string ErrCannotLoad = "ERR_CANNOTLOAD";

		private const string GraphElement = "Graph";

		private const string NodesElement = "Nodes";

		private const string EdgesElement = "Edges";

		private const string GroupNodeMembershipElement = "GroupNodeMembership";

		private const string NodeElement = "Node";

		private const string IsGroupNodeElement = "IsGroupNode";

		private const string InternalIdElement = "InternalID";

		private const string ExternalIdElement = "ExternalID";

		private const string LocationElement = "Location";

		private const string XCoordinateElement = "X";

		private const string YCoordinateElement = "Y";

		private const string SizeElement = "Size";

		private const string WidthElement = "Width";

		private const string HeightElement = "Height";

		private const string CustomPropertiesElement = "CustomProperties";

		private const string PropertyElement = "Property";

		private const string NameElement = "Name";

		private const string ValueElement = "Value";

		private const string IsVisibleElement = "IsVisible";

		private const string IsSelectedElement = "IsSelected";

		private const string EdgeElement = "Edge";

		private const string SourceNodeIdElement = "SourceNodeID";

		private const string TargetNodeIdElement = "TargetNodeID";

		private const string PathElement = "Path";

		private const string GroupNodeElement = "GroupNode";

		private const string MembersElement = "Members";

		private const string NodeIdElement = "NodeID";

		private const string ZoomPercentElement = "ZoomPercent";

		private const string VisibleCenterLocationElement = "VisibleCenterLocation";

		/// <summary>
		/// Holds the localized format strings for load errors, looked up by the Err* keys; it is
		/// created once in the static constructor.
		/// </summary>
		private static readonly ResourceManager resourceManager;

		/// <summary>
		/// One-shot timer that delays the panel's data-changed call until after a load has
		/// finished.
		/// </summary>
		private readonly System.Timers.Timer refreshTimer;

		private readonly GraphPanel graphPanel;

		/// <summary>
		/// Maps an item's runtime type to the list of its persister-marked properties;
		/// GetPersistedProperties fills it lazily.
		/// </summary>
		private readonly IDictionary persistedProperties;

		/// <summary>
		/// Maps an item's runtime type to a name-to-PropertyInfo table, which ReadCustomProperties
		/// uses to match stored names.
		/// </summary>
		private readonly IDictionary persistedPropertyMaps;

		/// <summary>
		/// Default serializers keyed by exact property type; a property whose type is missing here,
		/// and whose attribute names no persister, can be neither saved nor loaded.
		/// </summary>
		private readonly IDictionary serializers;

		public GraphPersister(GraphPanel owner)
		{
			graphPanel = owner;
			// Lookups use the exact property type, so a nullable int or an enum property, for
			// example, finds no entry in this table.
			serializers = new Hashtable();
			serializers.Add(typeof(byte), new ValueTypeXmlSerializer(typeof(byte)));
			serializers.Add(typeof(sbyte), new ValueTypeXmlSerializer(typeof(sbyte)));
			serializers.Add(typeof(short), new ValueTypeXmlSerializer(typeof(short)));
			serializers.Add(typeof(ushort), new ValueTypeXmlSerializer(typeof(ushort)));
			serializers.Add(typeof(int), new ValueTypeXmlSerializer(typeof(int)));
			serializers.Add(typeof(uint), new ValueTypeXmlSerializer(typeof(uint)));
			serializers.Add(typeof(long), new ValueTypeXmlSerializer(typeof(long)));
			serializers.Add(typeof(ulong), new ValueTypeXmlSerializer(typeof(ulong)));
			serializers.Add(typeof(float), new ValueTypeXmlSerializer(typeof(float)));
			serializers.Add(typeof(double), new ValueTypeXmlSerializer(typeof(double)));
			serializers.Add(typeof(bool), new ValueTypeXmlSerializer(typeof(bool)));
			serializers.Add(typeof(string), new StringXmlSerializer());
			serializers.Add(typeof(Color), new ColorXmlSerializer());
			persistedProperties = new Hashtable();
			persistedPropertyMaps = new Hashtable();
			// With a 2000 ms interval and AutoReset off, each start of the timer yields at most
			// one Elapsed call, about two seconds later.
			refreshTimer = new System.Timers.Timer();
			refreshTimer.Interval = 2000.0;
			refreshTimer.AutoReset = false;
			refreshTimer.Elapsed += refreshTimer_Elapsed;
		}

		/// <summary>
		/// SaveNodes must run first, because the node-to-ID map it returns is how SaveEdges and
		/// SaveGroupMembership write node references. The element order here is the order Load
		/// reads, so the two must change together.
		/// </summary>
		public virtual void Save(IGraphNamer namer, XmlWriter writer)
		{
			writer.WriteStartElement("Graph");
			IDictionary dictionary = SaveNodes(namer, writer);
			SaveEdges(namer, writer, dictionary);
			SaveGroupMembership(namer, writer, dictionary);
			// The invariant culture keeps the decimal separator fixed, for example "150.5", which
			// matches the invariant parse in Load.
			writer.WriteElementString("ZoomPercent", graphPanel.ZoomPercent.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Point visibleCenterLocationGraphCoords = graphPanel.VisibleCenterLocationGraphCoords;
			writer.WriteStartElement("VisibleCenterLocation");
			// Coordinates use default integer formatting, which Load reads back with int.Parse.
			writer.WriteElementString("X", visibleCenterLocationGraphCoords.X.ToString());
			writer.WriteElementString("Y", visibleCenterLocationGraphCoords.Y.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the same XML as UTF-16 text into a ZlibCompressionStream wrapped around output.
		/// The writer is flushed and then the compression stream, so buffered data moves down
		/// before the writer is closed in finally.
		/// </summary>
		public virtual void Save(IGraphNamer namer, Stream output)
		{
			ZlibCompressionStream stream = new ZlibCompressionStream(output);
			XmlTextWriter xmlTextWriter = null;
			try
			{
				xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.Unicode);
				Save(namer, xmlTextWriter);
				xmlTextWriter.Flush();
				stream.Flush();
			}
			finally
			{
				if (xmlTextWriter != null)
				{
					xmlTextWriter.Close();
				}
			}
		}

		/// <summary>
		/// Returns the Graph XML as an indented string; the string is taken after both flushes, and
		/// the writer is still closed in finally.
		/// </summary>
		public virtual string SaveToString(IGraphNamer namer)
		{
			using (StringWriter stringWriter = new StringWriter())
			{
				XmlTextWriter xmlTextWriter = null;
				try
				{
					xmlTextWriter = new XmlTextWriter(stringWriter);
					xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
					Save(namer, xmlTextWriter);
					xmlTextWriter.Flush();
					stringWriter.Flush();
					return stringWriter.ToString();
				}
				finally
				{
					if (xmlTextWriter != null)
					{
						xmlTextWriter.Close();
					}
				}
			}
		}

		/// <summary>
		/// Reads input through a ReadOnlyStream wrapper, decodes it as UTF-16 text with DTD
		/// processing prohibited, and passes the reader to the XmlReader overload; both readers are
		/// closed even if parsing throws.
		/// </summary>
		public virtual void Load(IGraphFactory factory, Stream input)
		{
			using (ReadOnlyStream stream = new ReadOnlyStream(input))
			using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.Unicode))
			{
				XmlTextReader xmlTextReader = null;
				try
				{
					xmlTextReader = new XmlTextReader(streamReader);
					xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
					Load(factory, xmlTextReader);
				}
				finally
				{
					if (xmlTextReader != null)
					{
						xmlTextReader.Close();
					}
				}
			}
		}

		/// <summary>
		/// The reader must sit on the Graph start element. The selection and data model are cleared
		/// before any parsing, so a load that throws part way leaves only the items added before
		/// the failure.
		/// </summary>
		public virtual void Load(IGraphFactory factory, XmlReader reader)
		{
			graphPanel.SelectionModel.Clear();
			graphPanel.DataModel.Clear();
			reader.ReadStartElement("Graph");
			IDictionary dictionary = LoadNodes(factory, reader);
			LoadEdges(factory, reader, dictionary);
			LoadGroupMembership(factory, reader, dictionary);
			// A zoom value that does not parse falls back to 100, but the ZoomPercent element must
			// still be present or ReadElementString throws.
			graphPanel.ZoomPercent = float.TryParse(reader.ReadElementString("ZoomPercent"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : 100f;
			Point visibleCenterLocationGraphCoords = default(Point);
			reader.ReadStartElement("VisibleCenterLocation");
			// Unlike zoom, a bad coordinate here throws a FormatException.
			visibleCenterLocationGraphCoords.X = int.Parse(reader.ReadElementString("X"));
			visibleCenterLocationGraphCoords.Y = int.Parse(reader.ReadElementString("Y"));
			reader.ReadEndElement();
			graphPanel.VisibleCenterLocationGraphCoords = visibleCenterLocationGraphCoords;
			// The data-changed notification is left to the timer instead of being raised during
			// the load.
			ScheduleDataChanged();
			reader.ReadEndElement();
		}

		/// <summary>
		/// Whitespace nodes are dropped here, which matters because the section loaders switch on
		/// NodeType and throw on any node kind they do not expect, such as the whitespace in
		/// indented output from SaveToString.
		/// </summary>
		public virtual void LoadFromString(IGraphFactory factory, string xml)
		{
			using (StringReader input = new StringReader(xml))
			{
				XmlReader xmlReader = null;
				try
				{
					xmlReader = new XmlTextReader(input) { DtdProcessing = DtdProcessing.Prohibit, WhitespaceHandling = WhitespaceHandling.None };
					Load(factory, xmlReader);
				}
				finally
				{
					if (xmlReader != null)
					{
						xmlReader.Close();
					}
				}
			}
		}

		/// <summary>
		/// A node for which the namer returns a null ID is skipped and gets no internal ID. IDs
		/// start at 0 and rise by one for each saved node, so for nodes A, B (unnamed) and C, A
		/// gets 0 and C gets 1. The returned map from node to ID feeds the edge and group writers.
		/// </summary>
		protected virtual IDictionary SaveNodes(IGraphNamer namer, XmlWriter writer)
		{
			INodeCollection allNodes = graphPanel.DataModel.AllNodes;
			IDictionary dictionary = new Hashtable();
			int num = -1;
			writer.WriteStartElement("Nodes");
			foreach (INode current in allNodes)
			{
				string text = namer.GetNodeId(current);
				if (text == null)
				{
					continue;
				}
				dictionary.Add(current, ++num);
				writer.WriteStartElement("Node");
				// bool.ToString writes "True" or "False", which bool.Parse in LoadNodes accepts.
				writer.WriteElementString("IsGroupNode", (current is IGroupNode).ToString());
				writer.WriteElementString("InternalID", num.ToString());
				writer.WriteElementString("ExternalID", text);
				Point location = current.Location;
				writer.WriteStartElement("Location");
				writer.WriteElementString("X", location.X.ToString());
				writer.WriteElementString("Y", location.Y.ToString());
				writer.WriteEndElement();
				Size size = current.Size;
				writer.WriteStartElement("Size");
				writer.WriteElementString("Width", size.Width.ToString());
				writer.WriteElementString("Height", size.Height.ToString());
				writer.WriteEndElement();
				writer.WriteElementString("IsVisible", current.IsVisible.ToString());
				writer.WriteElementString("IsSelected", current.IsSelected.ToString());
				// Custom properties come last in each Node, after IsSelected, matching the read
				// order in LoadNodes.
				WriteCustomProperties(writer, current);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			return dictionary;
		}

		/// <summary>
		/// An edge with a null ID is skipped. Both endpoints must have been given IDs by SaveNodes,
		/// because Hashtable returns null for a missing key and the ToString call then throws.
		/// </summary>
		protected virtual void SaveEdges(IGraphNamer namer, XmlWriter writer, IDictionary idsByNode)
		{
			IEdgeCollection allEdges = graphPanel.DataModel.AllEdges;
			writer.WriteStartElement("Edges");
			foreach (IEdge item in allEdges)
			{
				string text = namer.GetEdgeId(item);
				if (text == null)
				{
					continue;
				}
				writer.WriteStartElement("Edge");
				writer.WriteElementString("ExternalID", text);
				writer.WriteElementString("SourceNodeID", idsByNode[item.SourceNode].ToString());
				writer.WriteElementString("TargetNodeID", idsByNode[item.TargetNode].ToString());
				writer.WriteElementString("IsVisible", item.IsVisible.ToString());
				writer.WriteElementString("IsSelected", item.IsSelected.ToString());
				// Each bend point becomes a Location element; an empty path produces an empty Path
				// element, which LoadEdges handles through its IsEmptyElement check.
				Point[] path = item.Path;
				writer.WriteStartElement("Path");
				Point[] array = path;
				foreach (Point point in array)
				{
					writer.WriteStartElement("Location");
					writer.WriteElementString("X", point.X.ToString());
					writer.WriteElementString("Y", point.Y.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				WriteCustomProperties(writer, item);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes each group node's internal ID and the IDs of its contained nodes; the group and
		/// each of its members need an entry in idsByNode.
		/// </summary>
		protected virtual void SaveGroupMembership(IGraphNamer namer, XmlWriter writer, IDictionary idsByNode)
		{
			INodeCollection groupNodes = graphPanel.DataModel.GroupNodes;
			writer.WriteStartElement("GroupNodeMembership");
			foreach (IGroupNode item in groupNodes)
			{
				writer.WriteStartElement("GroupNode");
				writer.WriteElementString("InternalID", idsByNode[item].ToString());
				INodeCollection containedNodes = item.ContainedNodes;
				writer.WriteStartElement("Members");
				foreach (INode member in containedNodes)
				{
					writer.WriteElementString("NodeID", idsByNode[member].ToString());
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The reader must sit on the Nodes start element, and an empty Nodes element yields an
		/// empty map. The loop consumes the Nodes start tag, each Node, and the Nodes end tag, and
		/// throws GraphPersistenceException on any other element or node kind. It returns a map
		/// from internal ID (a boxed int) to the created node.
		/// </summary>
		protected virtual IDictionary LoadNodes(IGraphFactory factory, XmlReader reader)
		{
			IDictionary dictionary = new Hashtable();
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return dictionary;
			}
			bool done = false;
			while (!done)
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.EndElement:
					if (reader.Name != "Nodes")
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDENDELEMENT"), reader.Name, "Nodes"));
					}
					done = true;
					reader.Read();
					break;
				case XmlNodeType.Element:
					if (reader.Name == "Nodes")
					{
						reader.Read();
						break;
					}
					if (reader.Name != "Node")
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDELEMENT"), reader.Name, "Node"));
					}
					reader.Read();
					// ReadElementString consumes elements in sequence, so the fields must appear
					// in exactly the order SaveNodes writes them.
					bool isGroupNode = bool.Parse(reader.ReadElementString("IsGroupNode"));
					int key = int.Parse(reader.ReadElementString("InternalID"));
					// The factory builds the node from its external ID, and the stored group flag
					// is then checked against IGroupNode in both directions.
					INode node = factory.CreateNode(reader.ReadElementString("ExternalID"));
					if (isGroupNode && !(node is IGroupNode))
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_IGROUPNOTNOTIMPLEMENTED"), node.GetType()));
					}
					if (!isGroupNode && node is IGroupNode)
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_NODEISNOTGROUP"), node.GetType()));
					}
					// A duplicate InternalID makes Hashtable.Add throw an ArgumentException.
					dictionary.Add(key, node);
					reader.ReadStartElement("Location");
					node.Location = new Point(int.Parse(reader.ReadElementString("X")), int.Parse(reader.ReadElementString("Y")));
					reader.ReadEndElement();
					reader.ReadStartElement("Size");
					node.Size = new Size(int.Parse(reader.ReadElementString("Width")), int.Parse(reader.ReadElementString("Height")));
					reader.ReadEndElement();
					node.IsVisible = bool.Parse(reader.ReadElementString("IsVisible"));
					node.IsSelected = bool.Parse(reader.ReadElementString("IsSelected"));
					ReadCustomProperties(reader, node);
					// The node joins the data model only after all its fields and custom
					// properties have been read.
					graphPanel.DataModel.AddNode(node);
					reader.ReadEndElement();
					break;
				default:
					throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDNODETYPE"), reader.NodeType, reader.Name));
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Follows the same pattern as LoadNodes for the Edges section: an empty element returns at
		/// once, and each Edge is read field by field in the order SaveEdges writes.
		/// </summary>
		protected virtual void LoadEdges(IGraphFactory factory, XmlReader reader, IDictionary nodesById)
		{
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			bool done = false;
			while (!done)
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.EndElement:
					if (reader.Name != "Edges")
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDENDELEMENT"), reader.Name, "Edges"));
					}
					done = true;
					reader.Read();
					break;
				case XmlNodeType.Element:
					if (reader.Name == "Edges")
					{
						reader.Read();
						break;
					}
					if (reader.Name != "Edge")
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDELEMENT"), reader.Name, "Edge"));
					}
					reader.Read();
					// The arguments are evaluated left to right, so ExternalID, SourceNodeID and
					// TargetNodeID are read in file order. An endpoint ID that is missing from
					// nodesById passes null to the factory.
					IEdge edge = factory.CreateEdge(reader.ReadElementString("ExternalID"), nodesById[int.Parse(reader.ReadElementString("SourceNodeID"))] as INode, nodesById[int.Parse(reader.ReadElementString("TargetNodeID"))] as INode);
					edge.IsVisible = bool.Parse(reader.ReadElementString("IsVisible"));
					edge.IsSelected = bool.Parse(reader.ReadElementString("IsSelected"));
					// The bend points collected here are turned into a Point[] and handed to
					// SetPath on the edge cast to EdgeBase, so the factory's edges must derive
					// from EdgeBase.
					ArrayList arrayList = new ArrayList();
					bool pathDone = false;
					// The loop starts on the Path start tag. A self-closing Path ends it at once;
					// otherwise the tag is skipped and Location elements are read until the Path
					// end tag.
					while (!pathDone)
					{
						switch (reader.NodeType)
						{
						case XmlNodeType.EndElement:
							if (reader.Name != "Path")
							{
								throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDENDELEMENT"), reader.Name, "Path"));
							}
							pathDone = true;
							reader.Read();
							break;
						case XmlNodeType.Element:
							// After stepping past a non-empty Path tag, control falls through to
							// the Location check in the same pass.
							if (reader.Name == "Path")
							{
								if (reader.IsEmptyElement)
								{
									pathDone = true;
									reader.Read();
									break;
								}
								reader.Read();
							}
							if (reader.Name != "Location")
							{
								throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDELEMENT"), reader.Name, "Location"));
							}
							reader.Read();
							arrayList.Add(new Point(int.Parse(reader.ReadElementString("X")), int.Parse(reader.ReadElementString("Y"))));
							reader.ReadEndElement();
							break;
						default:
							throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDNODETYPE"), reader.NodeType, reader.Name));
						}
					}
					(edge as EdgeBase).SetPath(arrayList.ToArray(typeof(Point)) as Point[]);
					ReadCustomProperties(reader, edge);
					reader.ReadEndElement();
					break;
				default:
					throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDNODETYPE"), reader.NodeType, reader.Name));
				}
			}
		}

		/// <summary>
		/// For each GroupNode, finds the group by InternalID and adds the nodes named by its NodeID
		/// entries to ContainedNodes. The ID must name a node that was created as a group, or the
		/// as-cast yields null and the property access throws.
		/// </summary>
		protected virtual void LoadGroupMembership(IGraphFactory factory, XmlReader reader, IDictionary nodesById)
		{
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			bool done = false;
			while (!done)
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.EndElement:
					if (reader.Name != "GroupNodeMembership")
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDENDELEMENT"), reader.Name, "GroupNodeMembership"));
					}
					done = true;
					reader.Read();
					break;
				case XmlNodeType.Element:
					if (reader.Name == "GroupNodeMembership")
					{
						reader.Read();
						break;
					}
					if (reader.Name != "GroupNode")
					{
						throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDELEMENT"), reader.Name, "GroupNode"));
					}
					reader.Read();
					INodeCollection containedNodes = (nodesById[int.Parse(reader.ReadElementString("InternalID"))] as IGroupNode).ContainedNodes;
					// IsEmptyElement is checked before ReadStartElement consumes the tag, so for
					// an empty Members element the member loop never runs.
					bool membersDone = reader.IsEmptyElement;
					reader.ReadStartElement("Members");
					while (!membersDone)
					{
						// Walks raw reader nodes: a NodeID start tag, its text holding the ID,
						// then its end tag; only the text step adds a member. With three NodeID
						// entries, three nodes are added.
						switch (reader.NodeType)
						{
						case XmlNodeType.EndElement:
							if (reader.Name == "Members")
							{
								membersDone = true;
								reader.Read();
								break;
							}
							if (reader.Name != "NodeID")
							{
								throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDENDELEMENT"), reader.Name, "NodeID"));
							}
							reader.Read();
							break;
						case XmlNodeType.Text:
							containedNodes.Add(nodesById[int.Parse(reader.Value)]);
							reader.Read();
							break;
						case XmlNodeType.Element:
							if (reader.Name != "NodeID")
							{
								throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDELEMENT"), reader.Name, "NodeID"));
							}
							reader.Read();
							break;
						default:
							throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDNODETYPE"), reader.NodeType, reader.Name));
						}
					}
					reader.ReadEndElement();
					break;
				default:
					throw new GraphPersistenceException(string.Format(resourceManager.GetString("ERR_UNEXPECTEDNODETYPE"), reader.NodeType, reader.Name));
				}
			}
		}

		/// <summary>
		/// Starts the one-shot refresh timer; it is virtual, so a derived persister can change when
		/// or how the notification happens.
		/// </summary>
		protected virtual void ScheduleDataChanged()
		{
			refreshTimer.Start();
		}

		/// <summary>
		/// Reflects the public instance properties of the item's runtime type once and keeps those
		/// that declare PersisterAttribute directly. Each kept property must have both a getter and
		/// a setter, and the list is then cached by type. Its order sets the write order, while
		/// reading matches by name.
		/// </summary>
		private IList GetPersistedProperties(IGraphItem item)
		{
			Type type = item.GetType();
			IList list = persistedProperties[type] as IList;
			if (list == null)
			{
				PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
				list = new ArrayList();
				PropertyInfo[] array = properties;
				foreach (PropertyInfo propertyInfo in array)
				{
					if (!propertyInfo.IsDefined(typeof(PersisterAttribute), inherit: false))
					{
						continue;
					}
					if (!propertyInfo.CanRead)
					{
						throw new GraphPersistenceException(string.Format(ErrNoGetter, propertyInfo.Name, type.FullName));
					}
					if (!propertyInfo.CanWrite)
					{
						throw new GraphPersistenceException(string.Format(ErrNoSetter, propertyInfo.Name, type.FullName));
					}
					list.Add(propertyInfo);
				}
				// When a check above throws, nothing is cached, so the same check runs again on
				// the next call for that type.
				persistedProperties.Add(type, list);
			}
			return list;
		}

		/// <summary>
		/// Builds and caches a name-to-PropertyInfo table from the persisted property list, so
		/// stored properties can be found by name while reading.
		/// </summary>
		private IDictionary GetPersistedPropertyMap(IGraphItem item)
		{
			Type type = item.GetType();
			IDictionary dictionary = persistedPropertyMaps[type] as IDictionary;
			if (dictionary == null)
			{
				IList list = GetPersistedProperties(item);
				dictionary = new Hashtable();
				foreach (PropertyInfo property in list)
				{
					dictionary[property.Name] = property;
				}
				persistedPropertyMaps[type] = dictionary;
			}
			return dictionary;
		}

		/// <summary>
		/// Writes a CustomProperties element holding one Property with Name and Value for each
		/// marked property. A persister named on the attribute takes precedence over the type
		/// table. The element is written even when the type has no marked properties.
		/// </summary>
		private void WriteCustomProperties(XmlWriter writer, IGraphItem item)
		{
			writer.WriteStartElement("CustomProperties");
			// The enumerator is disposed in finally when it implements IDisposable, as a foreach
			// loop would do.
			IEnumerator enumerator = GetPersistedProperties(item).GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PropertyInfo propertyInfo = (PropertyInfo)enumerator.Current;
					PersisterAttribute attribute = propertyInfo.GetCustomAttributes(typeof(PersisterAttribute), inherit: false)[0] as PersisterAttribute;
					IXmlSerializer serializer;
					if (attribute.HasPersister)
					{
						serializer = attribute.Persister;
					}
					else
					{
						serializer = serializers[propertyInfo.PropertyType] as IXmlSerializer;
					}
					if (serializer == null)
					{
						throw new GraphPersistenceException(string.Format(ErrCannotPersist, propertyInfo.Name, propertyInfo.PropertyType.FullName, item.GetType().FullName));
					}
					writer.WriteStartElement("Property");
					writer.WriteElementString("Name", propertyInfo.Name);
					writer.WriteStartElement("Value");
					serializer.Write(writer, propertyInfo.GetValue(item, null));
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// An empty CustomProperties element is consumed with a single Read. Otherwise properties
		/// are matched by name in whatever order the file lists them, and a name that the item's
		/// type does not mark throws.
		/// </summary>
		private void ReadCustomProperties(XmlReader reader, IGraphItem item)
		{
			IDictionary dictionary = GetPersistedPropertyMap(item);
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			reader.ReadStartElement("CustomProperties");
			// Each pass consumes one whole Property element; the loop stops on the
			// CustomProperties end tag.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement("Property");
				string propertyName = reader.ReadElementString("Name");
				reader.ReadStartElement("Value");
				if (!(dictionary[propertyName] is PropertyInfo propertyInfo))
				{
					string invalidPropertyFormat = resourceManager.GetString("ERR_INVALIDCUSTOMPROPERTY");
					throw new GraphPersistenceException(string.Format(invalidPropertyFormat, propertyName, item.GetType().FullName));
				}
				PersisterAttribute attribute = propertyInfo.GetCustomAttributes(typeof(PersisterAttribute), inherit: false)[0] as PersisterAttribute;
				IXmlSerializer serializer;
				if (attribute.HasPersister)
				{
					serializer = attribute.Persister;
				}
				else
				{
					serializer = serializers[propertyInfo.PropertyType] as IXmlSerializer;
				}
				if (serializer == null)
				{
					string cannotLoadFormat = resourceManager.GetString("ERR_CANNOTLOAD");
					throw new GraphPersistenceException(string.Format(cannotLoadFormat, propertyName, propertyInfo.PropertyType.FullName, item.GetType().FullName));
				}
				// serializer.Read must leave the reader on the Value end tag, so the next two
				// calls close Value and then Property.
				propertyInfo.SetValue(item, serializer.Read(reader), null);
				reader.ReadEndElement();
				reader.ReadEndElement();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing object
		/// is set, so the call is passed to the panel's thread with BeginInvoke when the panel
		/// requires it.
		/// </summary>
		private void refreshTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			refreshTimer.Enabled = false;
			if (graphPanel != null)
			{
				if (graphPanel.InvokeRequired)
				{
					graphPanel.BeginInvoke(new GraphPanel.ParameterlessCallback(graphPanel.OnDataChanged));
				}
				else
				{
					graphPanel.OnDataChanged();
				}
			}
		}

		/// <summary>
		/// Resources are looked up by GraphPersister's type name in its own assembly.
		/// </summary>
		static GraphPersister()
		{
			resourceManager = new ResourceManager(typeof(GraphPersister));
		}
	}
}
