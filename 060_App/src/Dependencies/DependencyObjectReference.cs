/*
 * Turns a dependency viewer entry into a wrapper around a real database object, either from a live
 * object or by reading saved XML and finding the object in a loaded schema model. The XML
 * constructor reads elements in a fixed order and switches on the saved object type to find the
 * object by owner and name. It throws if nothing is found, and on success it registers itself with
 * the database's wrapper factory. The private helpers each return early once wrappedObject is set,
 * so they can be chained across several collections, and error texts come from a resource manager
 * built once.
 */
using System.Collections.Generic;
using System.Resources;
using System.Xml;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.Shared.SQL;
using ZalriLio.Util;

namespace Dependencies;

using IDatabase = ZalriLio.DependencyViewer.Engine.IDatabase;

/// <summary>
/// A reference of this type is never unresolved, and its names and sys-object identity are all read
/// through the wrapped object.
/// </summary>
internal class DependencyObjectReference : DependencyObjectBase
{
	/// <summary>
	/// Keys into the resource strings; the three ERR_ type/resolution formats take a type, an owner
	/// and a name, while ERR_CANNOTFINDINDEX takes only the index name.
	/// </summary>
	private const string InvalidObjectTypeKey = "ERR_INVALIDOBJECTTYPE";

	private const string UnknownObjectTypeKey = "ERR_UNKNOWNOBJECTTYPE";

	private const string FailedResolutionKey = "ERR_FAILEDRESOLUTION";

	private const string CannotFindIndexKey = "ERR_CANNOTFINDINDEX";

	/// <summary>
	/// Text put in place of a null owner when formatting error messages.
	/// </summary>
	private const string NoOwnerKey = "OWNER_NONE";

	private static readonly ResourceManager resourceManager;

	/// <summary>
	/// Not readonly because the XML constructor and its helpers assign it step by step; null means
	/// no match has been found yet.
	/// </summary>
	private IDatabaseObjectWrapper wrappedObject;

	/// <summary>
	/// May stay null: the live constructor sets it only for owned objects, and the XML constructor
	/// only when HasQualifiedName is true.
	/// </summary>
	private readonly ObjectName qualifiedName;

	public override bool HasSysObjectID
	{
		get
		{
			return wrappedObject.IsSysObjectsIdentifiable;
		}
	}

	public override int SysObjectID
	{
		get
		{
			return wrappedObject.SysObjectsID;
		}
	}

	public override string ShortName => wrappedObject.Name;

	public override ObjectName QualifiedName => qualifiedName;

	public override string Owner => wrappedObject.Owner;

	public override bool HasOwner => wrappedObject.HasOwner;

	public override IDatabaseObjectWrapper Object => wrappedObject;

	public override bool IsUnresolvedReference => false;

	/// <summary>
	/// Wraps an object taken from a live database.
	/// </summary>
	internal DependencyObjectReference(IDatabase database, IDatabaseObjectWrapper databaseObject)
		: base(database)
	{
		wrappedObject = databaseObject;
		if (databaseObject.HasOwner)
		{
			// Owner and ShortName read through wrappedObject, so the assignment above must come
			// first; only TriState.True counts as case sensitive.
			qualifiedName = new ObjectName(database.LiveDatabaseSource.ServerName, database.Name, Owner, ShortName, database.IsCaseSensitive == TriState.True);
		}
	}

	/// <summary>
	/// Expects the reader to sit on the wrapper's start element, with the child elements in exactly
	/// the order they are read below.
	/// </summary>
	internal DependencyObjectReference(DefaultDatabase database, Database dalbeBexDB, XmlReader reader)
	{
		SetDatabase(database);
		reader.ReadStartElement(DatabaseObjectWrapperTag);
		SetDependencyViewerId(long.Parse(reader.ReadElementString(DependencyViewerIdTag)));
		if (bool.Parse(reader.ReadElementString(HasSysObjectIdTag)))
		{
			// The value is read only to move the reader past it; SysObjectID later comes from the
			// resolved object.
			reader.ReadElementString(SysObjectIdTag);
		}
		string objectName = reader.ReadElementString(ShortNameTag);
		string objectOwner = null;
		if (bool.Parse(reader.ReadElementString(HasOwnerTag)))
		{
			objectOwner = reader.ReadElementString(OwnerTag);
		}
		if (bool.Parse(reader.ReadElementString(HasQualifiedNameTag)))
		{
			// ObjectName consumes its own child elements from the same reader.
			qualifiedName = new ObjectName(reader);
		}
		// Enum.Parse throws if the saved text names no member of the enum.
		DependencyViewerObjectType result = (DependencyViewerObjectType)System.Enum.Parse(typeof(DependencyViewerObjectType), reader.ReadElementString(ObjectTypeTag));
		// Set for types that can't be wrapped, so the rest of the element is still read before
		// ObjectLoadException is thrown.
		bool flag = false;
		switch (result)
		{
		case DependencyViewerObjectType.Table:
			// Collections with an owner-and-name indexer are looked up directly; the others are
			// scanned below.
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Tables[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.StoredProcedure:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.StoredProcedures[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.View:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Views[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.Default:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Defaults[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.FullTextCatalog:
		{
			// Linear scan where the first item matching both owner and name wins; the inner break
			// leaves only the foreach.
			foreach (FullTextCatalog fullTextCatalog in dalbeBexDB.FullTextCatalogs)
			{
				if (fullTextCatalog.Owner == objectOwner && fullTextCatalog.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(fullTextCatalog);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Function:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Functions[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.Role:
		{
			foreach (Role role in dalbeBexDB.Roles)
			{
				if (role.Owner == objectOwner && role.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(role);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Rule:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Rules[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.User:
			// Users are looked up by name alone; the owner is ignored.
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Users[objectName]);
			break;
		case DependencyViewerObjectType.UserDefinedType:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.UserDefinedTypes[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.Trigger:
			// Tables are searched first, and the views call does nothing if a table trigger was
			// already found.
			ResolveTrigger(dalbeBexDB.Tables, objectOwner, objectName);
			ResolveTrigger(dalbeBexDB.Views, objectOwner, objectName);
			break;
		case DependencyViewerObjectType.DdlTrigger:
		{
			foreach (DdlTrigger ddlTrigger in dalbeBexDB.DdlTriggers)
			{
				if (ddlTrigger.Owner == objectOwner && ddlTrigger.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(ddlTrigger);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Assembly:
		{
			foreach (ClrAssembly assembly in dalbeBexDB.Assemblies)
			{
				if (assembly.Owner == objectOwner && assembly.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(assembly);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Synonym:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Synonyms[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.XmlSchemaCollection:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.XmlSchemaCollections[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.MessageType:
		{
			foreach (MessageType messageType in dalbeBexDB.MessageTypes)
			{
				if (messageType.Owner == objectOwner && messageType.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(messageType);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Contract:
		{
			foreach (Contract contract in dalbeBexDB.Contracts)
			{
				if (contract.Owner == objectOwner && contract.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(contract);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Queue:
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.Queues[objectOwner, objectName]);
			break;
		case DependencyViewerObjectType.Service:
		{
			foreach (Service service in dalbeBexDB.Services)
			{
				if (service.Owner == objectOwner && service.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(service);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Route:
		{
			foreach (Route route in dalbeBexDB.Routes)
			{
				if (route.Owner == objectOwner && route.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(route);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.EventNotification:
			// Looks at database-level notifications first, then those on queues and services.
			ResolveEventNotification(dalbeBexDB, objectOwner, objectName);
			break;
		case DependencyViewerObjectType.PartitionScheme:
		{
			foreach (PartitionScheme partitionScheme in dalbeBexDB.PartitionSchemes)
			{
				if (partitionScheme.Owner == objectOwner && partitionScheme.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(partitionScheme);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.PartitionFunction:
		{
			foreach (PartitionFunction partitionFunction in dalbeBexDB.PartitionFunctions)
			{
				if (partitionFunction.Owner == objectOwner && partitionFunction.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(partitionFunction);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Unknown:
		case DependencyViewerObjectType.None:
		case DependencyViewerObjectType.Field:
			// No wrapper exists for these types.
			flag = true;
			break;
		case DependencyViewerObjectType.Index:
			// The saved name holds both parent and index; ResolveIndex splits it and may throw
			// ObjectLoadException if it has no separator.
			ResolveIndex(dalbeBexDB.Tables, objectName);
			ResolveIndex(dalbeBexDB.Views, objectName);
			if (wrappedObject == null)
			{
				// Thrown here with fixed text rather than through the shared check below.
				throw new ReallyBadException("Cannot resolve index on load: " + objectName);
			}
			break;
		case DependencyViewerObjectType.Schema:
		{
			foreach (Schema schema in dalbeBexDB.Schemas)
			{
				if (schema.Owner == objectOwner && schema.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(schema);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.ServiceBinding:
		{
			foreach (ServiceBinding serviceBinding in dalbeBexDB.ServiceBindings)
			{
				if (serviceBinding.Owner == objectOwner && serviceBinding.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(serviceBinding);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.Certificate:
		{
			foreach (Certificate certificate in dalbeBexDB.Certificates)
			{
				if (certificate.Owner == objectOwner && certificate.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(certificate);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.SymmetricKey:
		{
			foreach (SymmetricKey symmetricKey in dalbeBexDB.SymmetricKeys)
			{
				if (symmetricKey.Owner == objectOwner && symmetricKey.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(symmetricKey);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.AsymmetricKey:
		{
			foreach (AsymmetricKey asymmetricKey in dalbeBexDB.AsymmetricKeys)
			{
				if (asymmetricKey.Owner == objectOwner && asymmetricKey.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(asymmetricKey);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.ForeignKey:
		{
			foreach (Table table in dalbeBexDB.Tables)
			{
				// Foreign keys are matched by name only, in table order, so the first table that
				// has one with this name wins.
				ForeignKey foreignKey = table.ForeignKeys[objectName];
				if (foreignKey != null)
				{
					wrappedObject = new ForeignKeyDependencyObject(foreignKey);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.FileGroup:
			// File groups come from the DefaultDatabase, not from the schema model.
			wrappedObject = new FileGroupDependencyObject(database.FileGroups[objectName]);
			break;
		case DependencyViewerObjectType.CheckConstraint:
		{
			// Table constraints are searched first. A match found among the tables is kept, and
			// user-defined type tables are used only when no table has the constraint.
			foreach (Table table2 in dalbeBexDB.Tables)
			{
				CheckConstraint checkConstraint = table2.CheckConstraints[objectName];
				if (checkConstraint != null)
				{
					wrappedObject = new CheckConstraintWrapper(checkConstraint);
					break;
				}
			}
			foreach (UserDefinedType userDefinedType in dalbeBexDB.UserDefinedTypes)
			{
				if (wrappedObject == null && userDefinedType.TypeTable != null)
				{
					CheckConstraint checkConstraint2 = userDefinedType.TypeTable.CheckConstraints[objectName];
					if (checkConstraint2 != null)
					{
						wrappedObject = new CheckConstraintWrapper(checkConstraint2);
						break;
					}
				}
			}
			break;
		}
		case DependencyViewerObjectType.FullTextStoplist:
			// Stoplists are looked up by name only.
			wrappedObject = new SqlDatabaseObjectWrapper(dalbeBexDB.FullTextStoplists[objectName]);
			break;
		case DependencyViewerObjectType.Sequence:
		{
			foreach (Sequence sequence in dalbeBexDB.Sequences)
			{
				if (sequence.Owner == objectOwner && sequence.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(sequence);
					break;
				}
			}
			break;
		}
		case DependencyViewerObjectType.SearchPropertyList:
		{
			foreach (SearchPropertyList searchPropertyList in dalbeBexDB.SearchPropertyLists)
			{
				if (searchPropertyList.Owner == objectOwner && searchPropertyList.Name == objectName)
				{
					wrappedObject = new SqlDatabaseObjectWrapper(searchPropertyList);
					break;
				}
			}
			break;
		}
		default:
			// Reached for a parsed type that no case handles; the owner is replaced by the
			// no-owner text when null.
			throw new ReallyBadException(string.Format(resourceManager.GetString(UnknownObjectTypeKey), result, (objectOwner == null) ? resourceManager.GetString(NoOwnerKey) : objectOwner, objectName));
		}
		// Every handled type other than the flagged ones must have produced a wrapper by now.
		if (!flag && wrappedObject == null)
		{
			throw new ReallyBadException(string.Format(resourceManager.GetString(FailedResolutionKey), ObjectTypeLabels.GetDependencyViewerLabel(result), (objectOwner == null) ? resourceManager.GetString(NoOwnerKey) : objectOwner, objectName));
		}
		// Read after resolution, so a failed lookup throws before the reader reaches this element.
		IsSelected = bool.Parse(reader.ReadElementString(IsSelectedTag));
		reader.ReadEndElement();
		if (flag)
		{
			throw new ObjectLoadException(string.Format(resourceManager.GetString(InvalidObjectTypeKey), ObjectTypeLabels.GetDependencyViewerLabel(result), (objectOwner == null) ? resourceManager.GetString(NoOwnerKey) : objectOwner, objectName));
		}
		// Only a fully loaded and resolved reference gets registered.
		database.WrapperFactory.RegisterWrapper(this);
	}

	/// <summary>
	/// Each item is cast to ITSqlObject to compare owner and name. On a miss wrappedObject is left
	/// as it was, so callers test it afterwards.
	/// </summary>
	private void ResolveByOwnerAndName<T>(IDatabaseObjects<T> objects, string owner, string name) where T : IDatabaseObject
	{
		foreach (IDatabaseObject item in objects)
		{
			if (((ITSqlObject)item).Owner == owner && ((ITSqlObject)item).Name == name)
			{
				wrappedObject = new SqlDatabaseObjectWrapper(item);
				break;
			}
		}
	}

	/// <summary>
	/// The name is split into parent and index at the first CRLF, or else at the first '|'. For
	/// "dbo.Orders|IX_Date" the '|' is at 10, giving parent "dbo.Orders" and index "IX_Date".
	/// </summary>
	private void ResolveIndex<T>(IDatabaseObjects<T> objects, string indexName) where T : ViewTableSuperClass
	{
		if (wrappedObject != null)
		{
			return;
		}
		string[] array = new string[2];
		// CRLF is checked first, so a name holding both separators is split at the CRLF.
		int num = indexName.IndexOf("\r\n");
		if (num < 0)
		{
			num = indexName.IndexOf('|');
			if (num < 0)
			{
				throw new ObjectLoadException(string.Format(resourceManager.GetString(CannotFindIndexKey), indexName));
			}
			array[0] = ((num == 0) ? "" : indexName.Substring(0, num));
			// A separator as the last character gives an empty index name rather than an
			// out-of-range Substring.
			array[1] = ((num >= indexName.Length - 1) ? "" : indexName.Substring(num + 1));
		}
		else
		{
			array[0] = ((num == 0) ? "" : indexName.Substring(0, num));
			// Same bound, but the CRLF separator is two characters wide.
			array[1] = ((num >= indexName.Length - 2) ? "" : indexName.Substring(num + 2));
		}
		ViewTableSuperClass viewTableSuperClass = null;
		foreach (ViewTableSuperClass item in objects)
		{
			// The parent must match FullyQualifiedName exactly, with an ordinal, case-sensitive
			// string comparison.
			if (item.FullyQualifiedName == array[0])
			{
				viewTableSuperClass = item;
				break;
			}
		}
		if (viewTableSuperClass == null)
		{
			// No parent found in this collection; the caller may try another collection.
			return;
		}
		Index index = viewTableSuperClass.Indexes[array[1]];
		// For tables, an index missing from Indexes may still be the full-text key index, which is
		// kept only if its name matches.
		if (index == null && viewTableSuperClass is Table)
		{
			index = (viewTableSuperClass as Table).KeyIndexForFullTextIndex;
			if (index != null && index.Name != array[1])
			{
				index = null;
			}
		}
		if (index != null)
		{
			wrappedObject = new ViewIndexDependencyObject(viewTableSuperClass, index);
		}
	}

	/// <summary>
	/// Finds a trigger by owner and name on each view or table in turn, keeping the first hit.
	/// </summary>
	private void ResolveTrigger<T>(IDatabaseObjects<T> objects, string owner, string name) where T : ViewTableSuperClass
	{
		if (wrappedObject != null)
		{
			return;
		}
		foreach (T item in objects)
		{
			Trigger trigger = item.Triggers[owner, name];
			if (trigger != null)
			{
				wrappedObject = new SqlDatabaseObjectWrapper(trigger);
				break;
			}
		}
	}

	/// <summary>
	/// Search order is the database's own notifications, then each queue's, then each service's,
	/// stopping at the first match.
	/// </summary>
	private void ResolveEventNotification(Database database, string owner, string name)
	{
		ResolveByOwnerAndName(database.EventNotifications, owner, name);
		if (wrappedObject != null)
		{
			return;
		}
		foreach (Queue queue in database.Queues)
		{
			ResolveByOwnerAndName(queue.EventNotifications, owner, name);
			if (wrappedObject != null)
			{
				break;
			}
		}
		if (wrappedObject != null)
		{
			return;
		}
		foreach (Service service in database.Services)
		{
			ResolveByOwnerAndName(service.EventNotifications, owner, name);
			if (wrappedObject != null)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Runs once before first use, so resourceManager is ready for every error path above.
	/// </summary>
	static DependencyObjectReference()
	{
		resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(DependencyObjectReference));
	}
}
