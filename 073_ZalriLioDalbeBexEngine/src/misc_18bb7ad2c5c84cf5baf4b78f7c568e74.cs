/*
 * Delegate that turns a database object into a string, given a full-name flag and a caller
 * context.
 */
namespace ZalriLio.DalbeBex.Engine
{
	public delegate string PrepareStringDelegate(IDatabaseObject obj, bool useFullName, object context);
}
