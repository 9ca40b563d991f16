using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.ProgressTasks
{
    /// <summary>
    /// A list of progress tasks.
    /// </summary>
    [System.Obsolete("Please use List<ProgressTask>")]
    public class ProgressTasks : List<ProgressTask>
    {
    }
}
