/*
 * Graph object that keeps only a qualified name and reports no sys object id, an Unknown type, no
 * wrapped object and IsUnresolvedReference true. Most name properties are computed from that one
 * name. It is built either directly from a name or by reading it back from XML.
 */
using ZalriLio.DependencyViewer.Engine;
using System;
using System.Xml;

namespace Dependencies
{
	internal class UnresolvedReference : DependencyObjectBase, IComparable
	{
		private readonly ObjectName qualifiedName;

		internal UnresolvedReference(IDatabase database, ObjectName qualifiedName) : base(database)
		{
			if (qualifiedName == null)
			{
				throw new ArgumentNullException("qualifiedName");
			}
			this.qualifiedName = qualifiedName;
		}

		/// <summary>
		/// Elements must appear in exactly this order, because each ReadElementString expects the
		/// next element. Only the id, the qualified name and IsSelected are kept; the rest are read
		/// and discarded because the properties are recomputed.
		/// </summary>
		internal UnresolvedReference(IDatabase database, XmlReader reader)
		{
			this.SetDatabase(database);
			reader.ReadStartElement(DatabaseObjectWrapperTag);
			// long.Parse throws if the stored id text is not a valid integer.
			this.SetDependencyViewerId(long.Parse(reader.ReadElementString(DependencyViewerIdTag)));
			reader.ReadElementString(HasSysObjectIdTag);
			reader.ReadElementString(ShortNameTag);
			reader.ReadElementString(HasOwnerTag);
			reader.ReadElementString(OwnerTag);
			reader.ReadElementString(HasQualifiedNameTag);
			this.qualifiedName = new ObjectName(reader);
			reader.ReadElementString(ObjectTypeTag);
			this.IsSelected = bool.Parse(reader.ReadElementString(IsSelectedTag));
			reader.ReadEndElement();
		}
		public override bool HasSysObjectID
		{
			get
			{
				return false;
			}
		}
		public override int SysObjectID
		{
			get
			{
				return 0;
			}
		}
		public override string ShortName
		{
			get
			{
				return this.qualifiedName.Name;
			}
		}
		public override ObjectName QualifiedName
		{
			get
			{
				return this.qualifiedName;
			}
		}
		public override string DatabaseQualifiedName
		{
			get
			{
				// Produces the bracketed database name, a dot, then the base's owner-qualified
				// name; a database Sales gives "[Sales]." followed by that text.
				return string.Format("[{0}].{1}", this.qualifiedName.Database, base.OwnerQualifiedName);
			}
		}
		public override string Owner
		{
			get
			{
				return this.qualifiedName.Owner;
			}
		}
		public override bool HasOwner
		{
			get
			{
				return true;
			}
		}
		public override DependencyViewerObjectType ObjectType
		{
			get
			{
				return DependencyViewerObjectType.Unknown;
			}
		}
		public override IDatabaseObjectWrapper Object
		{
			get
			{
				return null;
			}
		}
		public override bool IsUnresolvedReference
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// The argument must be an UnresolvedReference. The order is the culture-sensitive string
		/// order of the two ToString results.
		/// </summary>
		public int CompareTo(object o)
		{
			return this.ToString().CompareTo((o as UnresolvedReference).ToString());
		}
	}
}
