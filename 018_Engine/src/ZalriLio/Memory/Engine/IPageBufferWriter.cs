/*
 * Internal setter for a page buffer's Size, which IPageBuffer exposes only for reading.
 */
namespace ZalriLio.Memory.Engine
{
	internal interface IPageBufferWriter
	{
		void Set_Size(int value);
	}
}
