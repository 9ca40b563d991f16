/*
 * Supplies the current UTC time as the default timestamp source for generated backup file names.
 */
using System;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;

namespace ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators
{
    internal class BackupDateTimeProvider: IDateTimeProvider
    {
        public DateTime DateTime
        {
            get { return DateTime.UtcNow; }
        }
    }
}
