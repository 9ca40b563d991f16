using System.Collections;
using System.ComponentModel;

namespace ZalriLio.SQL.Shared
{
    /// <summary>
    /// A collection of progress tasks
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ProgressTasks : CollectionBase
    {
        /// <summary>
        /// Add a new progress task
        /// </summary>
        /// <param name="value"></param>
        public void Add(ProgressTask value)
        {
            InnerList.Add(value);
        }

        /// <summary>
        /// Get a specific progress task
        /// </summary>
        public ProgressTask this[int index]
        {
            get
            {
                if (index >= 0 && index < InnerList.Count)
                {
                    return (ProgressTask)InnerList[index];
                }
                // Throws IndexOutOfRangeException rather than the ArgumentOutOfRangeException that
                // the base collection throws. The message shows the exclusive upper bound.
                throw new System.IndexOutOfRangeException(string.Format("index is out of range 0->{0}", InnerList.Count));
            }
        }
    }
}
