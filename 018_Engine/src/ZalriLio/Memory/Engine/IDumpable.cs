/*
 * Single-method contract for any type that renders itself as a string through Dump.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IDumpable
	{
		string Dump();
	}
}
