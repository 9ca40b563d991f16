using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Interfaces
{
	public interface IDataTypeParameters
	{
		/// <summary>
		/// An int cannot mark absence, so check HasSize and HasScale before reading Size and Scale.
		/// </summary>
		int Size { get; }
		bool HasSize { get; }
		bool HasScale { get; }
		int Scale { get; }
		string Keyword { get; }
		Name Name { get; }
		bool IsMax { get; }
		/// <summary>
		/// Whether this <see cref="IDataType"/> is specified using a name or a variable
		/// </summary>
		bool IsNamed { get; }
	}
}
