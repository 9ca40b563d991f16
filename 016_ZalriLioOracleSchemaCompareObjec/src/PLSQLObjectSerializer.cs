/*
 * Writes PL/SQL functions, procedures, types, packages and package bodies to XML and reads them
 * back under a live database. Each of the five interface pairs is implemented explicitly and
 * forwards to one shared static writer and one generic reader; the reader gets a lambda that
 * builds the concrete object from schema, name and database. Both directions use the shared state:
 * writing asks it for an object ID, reading registers the header's ID with it, and both mark the
 * object processed at the end.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
	/// <summary>
	/// Serializer for PLSQL objects such procudedures and packages
	/// </summary>
	[Serializer(typeof(IFunction)), Deserializer(typeof(IFunction), typeof(ILiveDatabase))]
	[Serializer(typeof(IProcedure)), Deserializer(typeof(IProcedure), typeof(ILiveDatabase))]
	[Serializer(typeof(IType)), Deserializer(typeof(IType), typeof(ILiveDatabase))]
	[Serializer(typeof(IPackage)), Deserializer(typeof(IPackage), typeof(ILiveDatabase))]
	[Serializer(typeof(IPackageBody)), Deserializer(typeof(IPackageBody), typeof(ILiveDatabase))]
	internal sealed class PLSQLObjectSerializer : ISerializer<IFunction>, IDeserializer<IFunction, ILiveDatabase>,
		ISerializer<IProcedure>, IDeserializer<IProcedure, ILiveDatabase>,
		ISerializer<IType>, IDeserializer<IType, ILiveDatabase>,
		ISerializer<IPackage>, IDeserializer<IPackage, ILiveDatabase>,
		ISerializer<IPackageBody>, IDeserializer<IPackageBody, ILiveDatabase>
	{
		void ISerializer<IFunction>.WriteObject(XmlWriter writer, IFunction obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		[NormalFlow]
		IFunction IDeserializer<IFunction, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// The lambda supplies the concrete constructor, because the generic reader knows T
			// only as a PLSQLObject subtype and cannot call a constructor that takes arguments on
			// it.
			return ReadObject<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Function>(n, parent, state, (os, name, db) => new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Function(os, name, db), filteringDataSource);
		}

		void ISerializer<IProcedure>.WriteObject(XmlWriter writer, IProcedure obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		[NormalFlow]
		IProcedure IDeserializer<IProcedure, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			return ReadObject<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Procedure>(n, parent, state, (os, name, db) => new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Procedure(os, name, db), filteringDataSource);
		}

		void ISerializer<IType>.WriteObject(XmlWriter writer, IType obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		[NormalFlow]
		IType IDeserializer<IType, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			return ReadObject<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Type>(n, parent, state, (os, name, db) => new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Type(os, name, db), filteringDataSource);
		}

		void ISerializer<IPackage>.WriteObject(XmlWriter writer, IPackage obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		[NormalFlow]
		IPackage IDeserializer<IPackage, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			return ReadObject<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Package>(n, parent, state, (os, name, db) => new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Package(os, name, db), filteringDataSource);
		}

		void ISerializer<IPackageBody>.WriteObject(XmlWriter writer, IPackageBody obj, SerializerState state)
		{
			WriteObject(writer, obj, state);
		}

		[NormalFlow]
		IPackageBody IDeserializer<IPackageBody, ILiveDatabase>.ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			return ReadObject<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PackageBody>(n, parent, state, (os, name, db) => new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PackageBody(os, name, db), filteringDataSource);
		}

		private static void WriteObject(XmlWriter writer, IPLSQLObject obj, SerializerState state)
		{
			// The header carries the object's identity, format version 1 and the ID the state
			// assigns to this object; ReadObject reads back schema, name, an unused value and that
			// ID.
			DatabaseSerializer.WriteHeaderAttributes(writer, obj, 1, state.GetObjectID(obj));
			XmlUtils.WriteString(writer, "text", obj.Text);
			// Boolean.ToString gives "True" or "False"; lowering it yields "true" or "false", the
			// form that ValueAsBoolean accepts on read.
			writer.WriteElementString("editionable", obj.Editionable.ToString().ToLower());

			// Null or empty flags write no element, so on read the property keeps the new object's
			// starting value; otherwise the value is lowercased, so "DEBUG:TRUE" is written and
			// read back as "debug:true".
			if (!string.IsNullOrEmpty(obj.CCFlags))
			{
				writer.WriteElementString("ccFlags", obj?.CCFlags.ToLower());
			}

			// A body element is written only for objects with a body part, and only when that body
			// is not null.
			if (obj is IPLSQLObjectWithBody oWb && oWb.PLSQLBody != null)
			{
				XmlUtils.WriteString(writer, "body", oWb.PLSQLBody);
			}
			state.ObjectProcessed();
		}

		[NormalFlow]
		private static T ReadObject<T>(IXPathNavigable n, ILiveDatabase parent, DeserializerState state, [NormalFlow] System.Func<string, string, ILiveDatabase, T> ctor, IFilteringDataSource filteringDataSource) where T : PLSQLObject
		{
			var nav = n.CreateNavigator();
			DatabaseSerializer.ReadHeaderAttributes(nav, out string os, out string name, out _, out uint oid);

			// A skipped object returns null before it is built, so its ID is never registered and
			// it is not counted as processed.
			if (filteringDataSource is not null)
			{
				if (filteringDataSource.IsSkipped(nav?.Name, name))
				{
					return null;
				}
			}


			var obj = ctor(os, name, parent);
			// The header's ID is mapped to the new object in the shared state before any child
			// element is read.
			state.AddObjectID(oid, obj);

			// Objects with a body get the spec handler, which also reads body; the plain handler
			// would ignore a body element.
			if (obj is PLSQLObjectWithBody oWb)
			{
				DatabaseSerializer.ReadElementChildrenList<PLSQLObjectWithBody>(n, oWb, ProcessPLSQLSpecElement, state, filteringDataSource);
			}
			else
			{
				DatabaseSerializer.ReadElementChildrenList(n, obj, ProcessPLSQLElement, state, filteringDataSource);
			}
			
			state.ObjectProcessed();
			return obj;
		}


		[NormalFlow]
		private static void ProcessPLSQLElement(XPathNavigator n, PLSQLObject obj, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// Elements with any other name are ignored, so a missing element leaves its property
			// unchanged.
			switch (n.Name)
			{
				case "text":
					// The text goes into the database's text store; the object keeps only the ID
					// that AddText returns.
					obj.TextID = obj.Database.TextStore.AddText(XmlUtils.ReadString(n));
					break;

				case "editionable":
					obj.Editionable = n.ValueAsBoolean;
					break;

				case "ccFlags":
					obj.CCFlags = n.Value;
					break;
			}
		}

		private static void ProcessPLSQLSpecElement(XPathNavigator n, PLSQLObjectWithBody obj, DeserializerState state, IFilteringDataSource filteringDataSource)
		{
			// The body element is handled here and then passed on as well; ProcessPLSQLElement has
			// no case for it, so it is stored once.
			if (n.Name == "body")
			{
				obj.BodyTextID = obj.Database.TextStore.AddText(XmlUtils.ReadString(n));
			}
			ProcessPLSQLElement(n, obj, state, filteringDataSource);
		}
	}
}
