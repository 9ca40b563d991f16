/*
 * Common base for the nodes of a dependency graph: each holds a numeric id, an optional database,
 * naming data supplied by subclasses, a selection flag, and collections of incoming and outgoing
 * dependencies. Names are built from that data in owner-, database- and server-qualified forms,
 * and WriteXml serialises it as one DatabaseObjectWrapper element, which ToText returns as
 * indented text through KeyFormatter. ClearDependencies detaches the node from its neighbours on
 * both sides.
 */
using System;
using System.Collections;
using System.Xml;
using ZalriLio.DependencyViewer.Engine;
using Compression;
using ZalriLio.Util;

namespace Dependencies
{
	internal abstract class DependencyObjectBase : IDependencyObject, IHasDependencyId, IXmlExportable
	{
		protected const string DatabaseObjectWrapperTag = "DatabaseObjectWrapper";

		protected const string DependencyViewerIdTag = "DependencyViewerID";

		protected const string HasSysObjectIdTag = "HasSysObjectID";

		protected const string SysObjectIdTag = "SysObjectID";

		protected const string ShortNameTag = "ShortName";

		protected const string HasOwnerTag = "HasOwner";

		protected const string OwnerTag = "Owner";

		protected const string HasQualifiedNameTag = "HasQualifiedName";

		protected const string ObjectTypeTag = "ObjectType";

		protected const string IsSelectedTag = "IsSelected";

		private IDatabase database;

		private long dependencyViewerId;

		private readonly DependencyCollection incomingDependencies;

		private readonly DependencyCollection outgoingDependencies;

		private bool isSelected;

		public virtual long DependencyViewerID => dependencyViewerId;

		public virtual IDatabase Database => database;

		/// <summary>
		/// The three qualified names add the database and then the server in turn; the owner
		/// appears only when HasOwner is true.
		/// </summary>
		public virtual string OwnerQualifiedName => new ObjectName(null, null, HasOwner ? Owner : null, ShortName).ToString();

		public virtual string DatabaseQualifiedName => new ObjectName(null, DatabaseName, HasOwner ? Owner : null, ShortName).ToString();

		public virtual string ServerQualifiedName => new ObjectName(ServerName, DatabaseName, HasOwner ? Owner : null, ShortName).ToString();

		/// <summary>
		/// Prefers the attached database and falls back to the parts of QualifiedName, giving null
		/// when neither exists.
		/// </summary>
		public string ServerName
		{
			get
			{
				if (database != null)
				{
					return database.LiveDatabaseSource.ServerName;
				}
				return QualifiedName?.Server;
			}
		}

		public string DatabaseName
		{
			get
			{
				if (database != null)
				{
					return database.Name;
				}
				return QualifiedName?.Database;
			}
		}

		public abstract bool HasSysObjectID
		{
			get;
		}

		public abstract int SysObjectID
		{
			get;
		}

		public abstract string ShortName
		{
			get;
		}

		public abstract ObjectName QualifiedName
		{
			get;
		}

		public abstract string Owner
		{
			get;
		}

		public abstract bool HasOwner
		{
			get;
		}

		public abstract IDatabaseObjectWrapper Object
		{
			get;
		}

		public virtual DependencyViewerObjectType ObjectType => Object.ObjectType;

		public virtual bool IsSystemObject
		{
			get
			{
				IDatabaseObjectWrapper @object = Object;
				if (@object != null)
				{
					return @object.IsSystemObject;
				}
				return false;
			}
		}

		public virtual string ObjectTypeString => ObjectTypeLabels.GetDependencyViewerLabel(ObjectType);

		public virtual DependencyCollection IncomingDependencies => incomingDependencies;

		public virtual DependencyCollection OutgoingDependencies => outgoingDependencies;

		public virtual bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		public abstract bool IsUnresolvedReference
		{
			get;
		}

		/// <summary>
		/// Leaves the id at 0 and the database null; SetDependencyViewerId and SetDatabase can fill
		/// them in later.
		/// </summary>
		internal DependencyObjectBase()
		{
			incomingDependencies = new DependencyCollection(this, SelectionState.Unchanged);
			outgoingDependencies = new DependencyCollection(this, SelectionState.Selected);
		}

		internal DependencyObjectBase(IDatabase database)
			: this()
		{
			// Draws a new id from the shared ObjectIdSequence.
			dependencyViewerId = ObjectIdSequence.Next();
			this.database = database;
		}

		/// <summary>
		/// Optional values are written as a True/False flag element, followed by the value only
		/// when the flag is true, so a reader must check the flag first.
		/// </summary>
		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("DatabaseObjectWrapper");
			writer.WriteElementString("DependencyViewerID", DependencyViewerID.ToString());
			writer.WriteElementString("HasSysObjectID", HasSysObjectID.ToString());
			if (HasSysObjectID)
			{
				writer.WriteElementString("SysObjectID", SysObjectID.ToString());
			}
			IDatabaseObjectWrapper @object = Object;
			if (@object is ViewIndexDependencyObject)
			{
				// For view index wrappers, the view or table's full name and the short name go
				// into one element joined by CRLF.
				writer.WriteElementString("ShortName", $"{(@object as ViewIndexDependencyObject).ViewOrTable.FullyQualifiedName}\r\n{ShortName}");
			}
			else
			{
				writer.WriteElementString("ShortName", ShortName);
			}
			writer.WriteElementString("HasOwner", HasOwner.ToString());
			if (HasOwner)
			{
				writer.WriteElementString("Owner", Owner);
			}
			ObjectName qualifiedName = QualifiedName;
			writer.WriteElementString("HasQualifiedName", (qualifiedName != null).ToString());
			if (qualifiedName != null)
			{
				((IXmlExportable)qualifiedName).WriteXml(writer);
			}
			writer.WriteElementString("ObjectType", ObjectType.ToString());
			writer.WriteElementString("IsSelected", IsSelected.ToString());
			writer.WriteEndElement();
		}

		public virtual string ToText()
		{
			return KeyFormatter.SerializeToString(this);
		}

		protected virtual void SetDependencyViewerId(long id)
		{
			dependencyViewerId = id;
			ObjectIdSequence.EnsureAtLeast(id);
		}

		public override string ToString()
		{
			ObjectName qualifiedName = QualifiedName;
			if (qualifiedName == null)
			{
				// Without a qualified name, builds one from the database's Server.Name rather than
				// LiveDatabaseSource as ServerName does, and marks it case-sensitive only for
				// TriState.True.
				return new ObjectName((database == null) ? null : database.Server.Name, (database == null) ? null : database.Name, HasOwner ? Owner : null, ShortName, database != null && database.IsCaseSensitive == TriState.True).ToString();
			}
			return qualifiedName.ToString();
		}

		protected virtual void SetDatabase(IDatabase newDatabase)
		{
			database = newDatabase;
		}

		internal virtual void ClearDependencies()
		{
			// Iterates over copies because the collections change inside the loop; each edge is
			// also removed from its other end so no neighbour keeps a half-removed dependency.
			foreach (IDependency dependency in new ArrayList(incomingDependencies))
			{
				dependency.Source.OutgoingDependencies.Remove(dependency);
				incomingDependencies.Remove(dependency);
			}
			foreach (IDependency dependency in new ArrayList(outgoingDependencies))
			{
				dependency.Target.IncomingDependencies.Remove(dependency);
				outgoingDependencies.Remove(dependency);
			}
		}
	}
}
