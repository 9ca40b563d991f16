/*
 * Checks requested installs against free disk space and gives a warning that blocks install for
 * each volume asked to hold more than it has free. Installs whose paths the validator rejects are
 * skipped. The rest are summed by the volume their path lies on. Free space is looked up once per
 * volume through a two-second cache keyed by volume, and each warning reports the shortfall.
 */
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Resources;
using UserFacingStrings = ZalriLio.Installer.UI.Resources.UserFacingStrings;
using ZalriLio.Installer.UI.Support;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Installer.UI.Logic
{
    public class DiskSpaceChecker : IRequestedInstallChecker
    {
        private readonly IDiskSpaceFinder m_DiskSpaceFinder;
        /// <summary>
        /// Repeated Check calls within two seconds reuse a volume's free-space figure instead of
        /// querying again.
        /// </summary>
        private readonly Func<Volume, long> m_FindAvailableSpace;
        private readonly IPathValidator m_PathValidator;

        public DiskSpaceChecker(IDiskSpaceFinder diskSpaceFinder, IPathValidator pathValidator)
        {
            m_DiskSpaceFinder = diskSpaceFinder;
            m_PathValidator = pathValidator;
            m_FindAvailableSpace = new CachedFunctionCall<Volume, long>(
                diskSpaceFinder.FindAvailableSpace, TimeSpan.FromSeconds(2), () => DateTime.UtcNow).GetFunction();
        }

        public IEnumerable<IPreInstallationWarning> Check(
            IEnumerable<IRequestedInstall> requestedInstalls,
            InstallLocationPickingMethod locationPickingMethod)
        {
            // Example: installs of 3 GB and 2 GB on one volume sum to 5 GB; with 4 GB free, one
            // warning reports a 1 GB shortfall.
            var requestedSpace = new Dictionary<Volume, long>();
            // Installs with an invalid path add nothing to any volume's total.
            foreach (var requestedInstall in requestedInstalls.Where(
                x => m_PathValidator.Validate(x.InstallOptions.InstallPath) == PathValidity.Valid))
            {
                var installVolume = m_DiskSpaceFinder.GetVolume(requestedInstall.InstallOptions.InstallPath.Path);
                // Installs are grouped by Volume equality, since Volume is the dictionary key.
                if (!requestedSpace.ContainsKey(installVolume))
                {
                    requestedSpace.Add(installVolume, 0);
                }

                var installSize = requestedInstall.Product.InstallSize;
                requestedSpace[installVolume] += installSize;
            }

            // Free space is read once per volume, after all sizes are summed.
            var availableSpace = requestedSpace.Keys.ToDictionary(v => v, v => m_FindAvailableSpace(v));

            // The query is lazy, so the comparison runs and new warning objects are built each
            // time the result is enumerated. The test is strictly greater, so requesting exactly
            // the free space gives no warning.
            return requestedSpace.Keys
                .Where(v => requestedSpace[v] > availableSpace[v])
                .Select(volume => new NotEnoughSpaceWarning(requestedSpace[volume], availableSpace[volume], volume))
                .Cast<IPreInstallationWarning>();
        }

        private class NotEnoughSpaceWarning : IPreInstallationWarning
        {
            private readonly long m_AvailableSpace;
            private readonly long m_RequestedSpace;
            private readonly Volume m_Volume;

            public NotEnoughSpaceWarning(long requestedSpace, long availableSpace, Volume volume)
            {
                m_RequestedSpace = requestedSpace;
                m_AvailableSpace = availableSpace;
                m_Volume = volume;
            }

            /// <summary>
            /// The shortfall is always positive here, because only volumes whose requested space
            /// exceeds the free space get a warning.
            /// </summary>
            public string Message => string.Format(UserFacingStrings.InstallOptions_NotEnoughDiskSpace,
                        m_Volume, (m_RequestedSpace - m_AvailableSpace).ToDiskSpaceString());

            public bool BlocksInstall => true;
        }
    }
}
