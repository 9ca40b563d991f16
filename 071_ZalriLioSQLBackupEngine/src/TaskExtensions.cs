using ZalriLio.SQLBackup.Engine.Progress;

namespace ZalriLio.SQLBackup.Engine
{
    public static class TaskExtensions {

        /// <summary>
        /// Add a new step to a task with a brief progress message that can be shown in the UI.
        /// </summary>
        public static void AddStep(this ITask task, string description, string shortDescription, StepDelegate stepDelegate)
        {
            var step = task.AddStep(description, stepDelegate);
            step.ShortDescription = shortDescription;
        }

        /// <summary>
        /// Add a new step to a task with cleanup logic.
        /// </summary>
        public static void AddStep(this ITask task, string description, string shortDescription, StepDelegate stepDelegate, ExecutorAction onFailedAction)
        {
            var step = task.AddStep(description, stepDelegate);
            step.ShortDescription = shortDescription;
            step.OnFailed = onFailedAction;
        }
    }
}
