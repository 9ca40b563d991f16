/*
 * One step of an ITask, holding its status, its executor and the actions to take on completion or
 * failure. Messages are added by severity and read back as Errors, Warnings, Information or all
 * Messages. The FailWith and CompleteWith methods take the same message, details and tag arguments
 * as the Add methods.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Progress
{
    public interface ITaskStep
    {
        string Description { get; set; }
        TaskStatus Status { get; set; }
        ITask Task { get; set; }
        StepDelegate Executor { get; set; }
        ExecutorAction OnComplete { get; set; }
        ExecutorAction OnFailed { get; set; }
        IEnumerable<ITaskMessage> Errors { get; }
        IEnumerable<ITaskMessage> Warnings { get; }
        IEnumerable<ITaskMessage> Information { get; }
        IEnumerable<ITaskMessage> Messages { get; }
        string ShortDescription { get; set; }

        void AddWarning(string message, string details, object tag);
        void AddError(string message, string details, object tag);
        void AddInformation(string message, string details, object tag);

        void FailWithError(string message, string details, object tag);
        void CompleteWithWarning(string message, string details, object tag);
        void CompleteWithInformation(string message, string details, object tag);

        event StatusChangedEventHandler StatusChanged;
    }
}
