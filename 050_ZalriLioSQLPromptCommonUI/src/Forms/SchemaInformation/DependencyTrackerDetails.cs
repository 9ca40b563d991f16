/*
 * Holds one object's name and type, together with the objects it uses and the objects that use it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    [DebuggerDisplay("{Name} ({Type})")]
    internal sealed class DependencyTrackerInformation
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public List<DependencyDetail> Uses { get; set; }

        public List<DependencyDetail> UsedBy { get; set; }

        /// <summary>
        /// True when either list is non-null and has at least one entry; a null list counts as
        /// empty.
        /// </summary>
        public bool HasDependencies()
        {
            if (Uses != null && Uses.Any ())
            {
                return true;
            }

            return UsedBy != null && UsedBy.Any();
        }
    }

    [DebuggerDisplay("{Name} ({Type})")]
    internal sealed class DependencyDetail
    {
        public string Name { get; set; }

        public string Type { get; set; }
    }
}
