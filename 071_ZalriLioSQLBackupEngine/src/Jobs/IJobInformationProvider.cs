/*
 * Supplies the current job list and raises JobInformationChanged so listeners know to fetch it
 * again.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Jobs
{
    public interface IJobInformationProvider
    {
        event EventHandler JobInformationChanged;
        IList<Job> GetJobInformation();
    }
}
