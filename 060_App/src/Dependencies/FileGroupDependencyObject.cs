/*
 * Presents a FileGroup2 through the WrappedObject interface used for dependency objects. Only the
 * name and the FileGroup object type are real. The fully qualified name, database and owner
 * getters throw InvalidOperationException with a localized message, and every Has flag reports
 * false so callers can test before reading.
 */
using System.Resources;

namespace Dependencies;

internal class FileGroupDependencyObject : WrappedObject
{
	private const string NotAvailableKey = "ERR_NOTAVAILABLE";

	private static readonly ResourceManager resourceManager;

	public FileGroup2 FileGroup => base.wrapped as FileGroup2;

	public override string Name => FileGroup.Name;

	/// <summary>
	/// Callers should check HasFullyQualifiedName, HasDalbeBexDatabase or HasOwner before reading
	/// these three properties.
	/// </summary>
	public override string FullyQualifiedName => throw new System.InvalidOperationException(resourceManager.GetString("ERR_NOTAVAILABLE"));

	public override ZalriLio.DalbeBex.Engine.Database Database => throw new System.InvalidOperationException(resourceManager.GetString("ERR_NOTAVAILABLE"));

	public override string Owner => throw new System.InvalidOperationException(resourceManager.GetString("ERR_NOTAVAILABLE"));

	public override bool IsDalbeBexIDatabaseObject => false;

	public override bool HasDalbeBexDatabase => false;

	public override bool HasFullyQualifiedName => false;

	public override bool HasOwner => false;

	public override ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType ObjectType => ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType.FileGroup;

	public FileGroupDependencyObject(FileGroup2 fileGroup)
		: base(fileGroup)
	{
		if (fileGroup == null)
		{
			throw new System.ArgumentNullException("fileGroup");
		}
	}

	/// <summary>
	/// Runs once before the type is first used, so the throwing getters always have a resource
	/// manager for their message text.
	/// </summary>
	static FileGroupDependencyObject()
	{
		resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(FileGroupDependencyObject));
	}
}
