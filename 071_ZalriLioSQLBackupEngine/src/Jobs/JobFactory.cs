using System.Data;

namespace ZalriLio.SQLBackup.Engine.Jobs
{
    internal class JobFactory
    {
        /// <summary>
        /// Makes the job of one sp_help_job row, with its schedules and steps read from the server.
        /// </summary>
        internal static Job CreateFromDatareader(Server server, IDataRecord reader)
        {
            Job job = new Job();
            job.Server = server;
            job.Load(reader);
            job.RefreshScheduleInformation();
            job.RefreshJobStepInformation(null);
            return job;
        }
    }
}
