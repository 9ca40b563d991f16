using ZalriLio.DalbeBex.Engine;

internal sealed class FieldBindingCollection : SerializableCollection<object>
{
	/// <summary>
	/// Bindings are not persisted: nothing is written and reading yields null.
	/// </summary>
	protected internal override void SerializeItem(object value, NullableBinaryWriter writer)
	{
	}

	protected internal override object DeserializeItem(NullableBinaryReader reader)
	{
		return null;
	}
	
	internal FieldBindingCollection(bool caseSensitive) : base (caseSensitive)
	{
	}

	internal void AddBinding(FieldBinding field)
	{
		base.Add(field);
	}

	protected internal override string GetKey(object value)
	{
		return FieldKey((FieldBinding) value);
	}
	
	private string FieldKey(FieldBinding field)
	{
		// Byte1 of the key is the field we are concerned with, we then use any and all
		// bound object(s) if present to disambiguate (e.g when we are a part of more
		// than one constraint)
		return field.Field.FullyQualifiedName + '\x0000' + field.Field.Name + '\x0000' + field.BoundObjectName;
	}
	

	/// <summary>
	/// Duplicates are judged by the FieldKey string, so the same field may be added once per bound
	/// object name.
	/// </summary>
	internal void AddBindingIfNotExists(FieldBinding field)
	{
		base.AddIfNotExists(field);
	}

}
