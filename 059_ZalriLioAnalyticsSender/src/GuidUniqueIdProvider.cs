/*
 * Returns a new random GUID string on every call.
 */
using System;

namespace ZalriLio.Analytics.Sender
{
	public class GuidUniqueIdProvider : IUniqueIdProvider
	{
		public string GetUniqueId()
		{
			return Guid.NewGuid().ToString();
		}
	}
}
