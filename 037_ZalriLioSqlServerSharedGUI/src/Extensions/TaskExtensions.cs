using System.Threading.Tasks;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>True while the task has been started and has not finished; false for no task.</summary>
        public static bool IsRunning(this Task task)
        {
            return task != null && !task.IsCompleted;
        }
    }
}
