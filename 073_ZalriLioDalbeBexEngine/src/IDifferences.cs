using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Enumerating yields each Difference between Database1 and Database2.
	/// </summary>
	public interface IDifferences : IEnumerable<Difference>
	{
		Database Database1 { get; }
		Database Database2 { get; }

		/// <summary>
		/// True when no enumerated difference shows a change.
		/// </summary>
		bool AreAllEqual { get; }

        /// <summary>
        /// 'Private' method which should only called by rename dialog code.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        IDatabaseObject GetRenamedObject();
    }
}
