// ZalriLio.Legacy.ProgressTasks: the progress-task model under the name its callers use, written from
// ZalriLio.Shared.Utils(.ProgressTasks) in this part.
using System.Collections.Generic;

namespace ZalriLio.Legacy.ProgressTasks
{
    /// <summary>
    /// A list of progress tasks.
    /// </summary>
    [System.Obsolete("Please use List<ProgressTask>")]
    public class ProgressTasks : List<ProgressTask>
    {
    }
}
