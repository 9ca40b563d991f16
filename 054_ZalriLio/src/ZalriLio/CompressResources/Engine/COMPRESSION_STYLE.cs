/*
 * Selects the payload compression; CompressedArchive stores the number as a UInt32 in its header.
 */
namespace ZalriLio.CompressResources.Engine
{
	public enum COMPRESSION_STYLE
	{
		None = 0,
		Native = 1,
		LZMA_7Zip = 2
	}
}
