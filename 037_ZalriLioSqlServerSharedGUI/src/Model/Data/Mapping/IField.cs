/*
 * A mapped field's name and the name of its type.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping
{
	public interface IField
	{
		string Name { get; }

		string TypeName { get; }
	}
}
