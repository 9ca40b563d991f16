using ZalriLio.DalbeBex.Engine;

/// <summary>
/// Holds a bound database object.
/// </summary>
sealed internal class BoundObjectHolder
{
	/// <summary>
	/// The bound object may be null, since the constructor accepts any value.
	/// </summary>
	private IDatabaseObject m_object = null;

	public BoundObjectHolder(IDatabaseObject boundObject)
	{
		m_object = boundObject;
	}

	public IDatabaseObject BoundObject { get { return m_object; } }
}
