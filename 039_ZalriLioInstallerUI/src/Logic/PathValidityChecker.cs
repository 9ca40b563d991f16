/*
 * Turns invalid install paths into pre-install warnings that block the install. Each requested
 * install's path is validated and keyed by product display name, and entries that are not Ok are
 * kept. With one default directory a single unnamed warning is returned; with per-product
 * locations each bad path gets a warning naming its product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.UI.Logic
{
    public class PathValidityChecker : IRequestedInstallChecker
    {
        private readonly IPathValidator m_PathValidator;

        public PathValidityChecker(IPathValidator pathValidator)
        {
            m_PathValidator = pathValidator;
        }

        public IEnumerable<IPreInstallationWarning> Check(IEnumerable<IRequestedInstall> requestedInstalls, InstallLocationPickingMethod locationPickingMethod)
        {
            // Two requested installs with the same display name make ToDictionary throw
            // ArgumentException.
            var pathsAndValidationResults = requestedInstalls
                .ToDictionary(x => x.Product.DisplayName, x => m_PathValidator.Validate(x.InstallOptions.InstallPath))
                .Where(x => x.Value != PathValidity.Ok)
                .ToArray();

            switch (locationPickingMethod)
            {
                case InstallLocationPickingMethod.DefaultApplicationDirectory:
                    // Example: with B TooLong and C Invalid, only one warning is made, from the
                    // first of those entries, and it carries no product name.
                    return pathsAndValidationResults.Take(1).Select(x => new PathWarning(x.Value, true)).Cast<IPreInstallationWarning>();
                case InstallLocationPickingMethod.SpecifiedForEachProduct:
                    return pathsAndValidationResults.Select(x => new PathWarning(x.Value, true, x.Key)).Cast<IPreInstallationWarning>();
                default:
                    throw new ArgumentException($"Invalid location picking method {locationPickingMethod}");
            }
        }
    }
}
