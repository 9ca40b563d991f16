/*
 * Editable copy of a DeviceSelection's disks, Latest and source database; its rule check limits
 * the disk count before a DeviceSelection is built from it.
 */
using System;
using ZalriLio.SQLBackup.Engine.Functional;
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class DeviceSelectionBuilder : Builder
    {
        public DeviceSelectionBuilder(DeviceSelection deviceSelection)
        {
            Disks = deviceSelection.Disks;
            Latest = deviceSelection.Latest;
            SourceDatabase = deviceSelection.SourceDatabase;
        }

        public FList<String> Disks { get; set; }

        public Latest Latest { get; set; }

        public String SourceDatabase { get; set; }

        internal override void ReportAndMaybeFixErrors(
            ref FList<BuilderError> builderErrors,
            Boolean buildIsComplete,
            Boolean fixBuilderErrors)
        {
            // Example: 40 disks break the limit of 32, the message is formatted with 32, and when
            // fixing Take(32) shortens the list; a null list is not checked.
            if (Disks != null && Disks.Length > DeviceSelection.DisksMaxLength)
            {
                builderErrors = builderErrors.Cons(new BuilderError(
                                                       String.Format(Resources.BuilderError_DisksLength, DeviceSelection.DisksMaxLength)));

                if (fixBuilderErrors)
                    Disks = Disks.Take(DeviceSelection.DisksMaxLength);
            }
        }
    }
}
