/*
 * Attachable target that fills a page buffer from a virtual address and page size, reporting
 * success as a bool.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IPageFetcher : IDebugTarget, IDisposable
	{
		bool FetchPage(MemoryAddress virtualAddress, int pageSize, IPageBuffer page);
	}
}
