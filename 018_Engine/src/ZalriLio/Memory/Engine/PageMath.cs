/*
 * Rounds a byte size up to whole pages: 5000 with 4096-byte pages gives 5000 - 904 + 4096 = 8192,
 * and an exact multiple is returned unchanged.
 */
namespace ZalriLio.Memory.Engine
{
	public class PageMath
	{
		public static long AlignToPageSize(long size, IMemoryConfiguration configuration)
		{
			long pageSize = configuration.PageSize;
			if (size % pageSize == 0)
			{
				return size;
			}
			return size - size % pageSize + pageSize;
		}
	}
}
