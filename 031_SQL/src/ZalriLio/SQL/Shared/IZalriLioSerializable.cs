/*
 * Contract for objects the formatter can save and rebuild: Serialize writes members through the
 * formatter, and Deserialize reads them back for a given version, returning false to reject that
 * version.
 */
using System;
using System.ComponentModel;

namespace ZalriLio.SQL.Shared
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public delegate bool DeserializationMethod(int versionId, ISerializeFormatter formatter);

	/// <summary>
	/// Implemented by objects wishing to support serialization.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IZalriLioSerializable
	{
		bool Deserialize(int versionId, ISerializeFormatter formatter );

		void Serialize(ISerializeFormatter formatter);

		int Version { get;}

	}

}
