/*
 * Lets an action report the ObjectReference of the object it acts on.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	public interface IObjectAction
	{
		ObjectReference GetObjectReference();
	}
}
