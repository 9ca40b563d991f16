/*
 * Presents a ForeignKey through the WrappedObject interface and exposes only its name and the
 * ForeignKey object type. The fully qualified name, database and owner getters always throw
 * InvalidOperationException with a localized message. Callers must check HasFullyQualifiedName,
 * HasDalbeBexDatabase or HasOwner first; all three are false.
 */
using System.Resources;
using ZalriLio.DalbeBex.Engine;

namespace Dependencies;

internal class ForeignKeyDependencyObject : WrappedObject
{
	private const string NotAvailableKey = "ERR_NOTAVAILABLE";

	private static readonly ResourceManager resourceManager;

	public ForeignKey ForeignKey => base.wrapped as ForeignKey;

	public override string Name => ForeignKey.Name;

	public override string FullyQualifiedName => throw new System.InvalidOperationException(resourceManager.GetString("ERR_NOTAVAILABLE"));

	public override ZalriLio.DalbeBex.Engine.Database Database => throw new System.InvalidOperationException(resourceManager.GetString("ERR_NOTAVAILABLE"));

	public override string Owner => throw new System.InvalidOperationException(resourceManager.GetString("ERR_NOTAVAILABLE"));

	public override bool IsDalbeBexIDatabaseObject => false;

	public override bool HasDalbeBexDatabase => false;

	public override bool HasFullyQualifiedName => false;

	public override bool HasOwner => false;

	public override ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType ObjectType => ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType.ForeignKey;

	public ForeignKeyDependencyObject(ForeignKey foreignKey)
		: base(foreignKey)
	{
	}

	/// <summary>
	/// Creates the resource manager once, before any getter needs the message text for its
	/// exception.
	/// </summary>
	static ForeignKeyDependencyObject()
	{
		resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(ForeignKeyDependencyObject));
	}
}
