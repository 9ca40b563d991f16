/*
 * Read-only view of a reminder tied to a server, a database name and jobs; Validity reports
 * whether a job or the database could not be found.
 */
using System;
using System.Collections.ObjectModel;
using ZalriLio.SQLBackup.Engine.Jobs;

namespace ZalriLio.SQLBackup.Engine.Reminders
{
    public interface IReminder
    {
        ReadOnlyCollection<Job> Jobs { get; }
        string DatabaseName { get; }
        Server Server { get; }
        DateTime Created { get; }
        long ID { get; }
        ReminderValidityStatus Validity { get; }
    }

    public enum ReminderValidityStatus
    {
        Valid,
        CannotFindJob,
        CannotFindDatabase
    }
}
