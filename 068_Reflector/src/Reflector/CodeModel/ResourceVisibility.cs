namespace Reflector.CodeModel
{
	/// <summary>
	/// Manifest resource access, as the metadata flags hold it.
	/// </summary>
	public enum ResourceVisibility
	{
		Public = 1,
		Private = 2,
	}
}
