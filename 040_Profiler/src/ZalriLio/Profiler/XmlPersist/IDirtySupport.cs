namespace ZalriLio.Profiler.XmlPersist
{
	/// <summary>
	/// An object that tracks unsaved changes; the XML loader and saver clear the flag once the
	/// object matches what is on disk.
	/// </summary>
	public interface IDirtySupport
	{
		void ClearDirtyFlag();
	}
}
