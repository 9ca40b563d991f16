/*
 * Adapts a database object to the WrappedObject interface by forwarding each property to the
 * wrapped object, cast to ITSqlObject for the name, fully qualified name, owner and type. Unlike
 * the file group and foreign key wrappers, the Has flags here are real null checks on those
 * properties, so they can be true.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace Dependencies;

internal class SqlDatabaseObjectWrapper : WrappedObject
{
	public IDatabaseObject DatabaseObject => base.wrapped as IDatabaseObject;

	public override string Name => ((ITSqlObject)DatabaseObject).Name;

	public override string FullyQualifiedName => ((ITSqlObject)DatabaseObject).FullyQualifiedName;

	public override Database Database => DatabaseObject.Database;

	public override string Owner => ((ITSqlObject)DatabaseObject).Owner;

	public override bool IsDalbeBexIDatabaseObject => true;

	public override bool HasDalbeBexDatabase => Database != null;

	public override bool HasFullyQualifiedName => FullyQualifiedName != null;

	public override bool HasOwner => Owner != null;

	public override ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType ObjectType => ObjectTypeLabels.ToDependencyViewerObjectType(((ITSqlObject)DatabaseObject).ObjectType);

	internal SqlDatabaseObjectWrapper(IDatabaseObject obj)
		: base(obj)
	{
		if (obj == null)
		{
			throw new System.ArgumentNullException("obj");
		}
	}
}
