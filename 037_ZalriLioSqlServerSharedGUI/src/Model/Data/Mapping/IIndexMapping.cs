/*
 * An index matched across both sides, with a name and a flag for each side saying whether it
 * exists there.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping
{
	public interface IIndexMapping
	{
		bool LExists { get; }

		bool RExists { get; }

		string Name { get; }
	}
}
