/// <summary>
/// What changed in a ResultsCollection: the whole collection, or one results set added or removed.
/// </summary>
internal enum ResultsChangeKind
{
	All,
	Added,
	Removed
}
