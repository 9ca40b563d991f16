using System.Reflection;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	/// Any object implementing this interface can express the need to drop and recreate it
	/// </summary>
	[Obfuscation(Exclude = false)]
	public interface IRebuildable
	{
		/// <summary>
		/// Does this object need dropping and recreating instead of just being altered?
		/// </summary>
		bool Rebuild { get; }
	}
}
