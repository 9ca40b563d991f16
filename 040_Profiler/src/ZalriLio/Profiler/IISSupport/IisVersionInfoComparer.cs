using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Profiler.IISSupport
{
	/// <summary>
	/// A comparer for comparing <c>IIsVersionInfo</c>.
	/// </summary>
	public class IisVersionInfoComparer : IComparer<IIisVersionInfo>, IComparer
	{
		/// <summary>
		/// Compares two <see cref="IIisVersionInfo"/>s.
		/// </summary>
		public int Compare(IIisVersionInfo x, IIisVersionInfo y)
		{
			// Orders by version number first; legacy-compatibility mode only breaks ties, placing
			// a legacy entry before a non-legacy one of the same version. Two legacy entries
			// compare equal.
			var result = x.VersionNumber.CompareTo(y.VersionNumber);
			if (result == 0)
			{
				if (x.LegacyCompatibilityMode)
				{
					if (!y.LegacyCompatibilityMode)
					{
						result = -1;
					}
				}
				else if (y.LegacyCompatibilityMode)
				{
					result = 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Compares two <see cref="IIisVersionInfo"/>s.
		/// </summary>
		public int Compare(object x, object y)
		{
			// Casts directly, so a non-IIisVersionInfo argument throws InvalidCastException.
			return Compare((IIisVersionInfo) x, (IIisVersionInfo) y);
		}
	}
}
