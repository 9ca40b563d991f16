/*
 * Validates install paths by their runtime type. A direct path is checked as one string, and a
 * combined path is checked as root plus subdirectory. Each call first looks in a per-instance
 * cache, and on a miss delegates to the engine's path validator. The engine's result is then
 * translated into the model's PathValidity enum.
 */
using System;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.InstallerEngine.PathUtils;
using PathUtils = ZalriLio.InstallerEngine.PathUtils;

namespace ZalriLio.Installer.Adapter
{
    public class PathValidator : IPathValidator
    {
        private readonly PathValidationCache m_CachedResults;

        public PathValidator()
        {
            m_CachedResults = new PathValidationCache();
        }

        public PathValidity Validate(IInstallPath path)
        {
            // The type checks run in order, so the direct-path test is tried first.
            var directInstallPath = path as DirectInstallPath;
            if (directInstallPath != null)
            {
                PathValidity result;
               
                if(m_CachedResults.TryGetResult(path, out result)) return result;

                return ValidatePathString(path.Path);
            }

            var combinedInstallPath = path as CombinedInstallPath;
            if (combinedInstallPath != null)
            {
                PathValidity result;

                if (m_CachedResults.TryGetResult(combinedInstallPath, out result)) return result;

                return ValidateSubpathString(combinedInstallPath.Root, combinedInstallPath.Subdirectory);
            }

            // Any other IInstallPath implementation ends here. A null path also reaches this line,
            // and there path.GetType() throws NullReferenceException instead of ArgumentException.
            throw new ArgumentException("Unexpected argument type for path. Type given was " + path.GetType().FullName);
        }

        public PathValidity ValidatePathString(string path)
        {
            return ToPathValidity(PathUtils.PathValidator.ValidatePath(path));
        }

        public PathValidity ValidateSubpathString(string root, string subdirectory)
        {
            return ToPathValidity(PathUtils.PathValidator.ValidateSubPath(root, subdirectory));
        }

        /// <summary>
        /// Maps engine values to model values of the same name. Any engine value not listed,
        /// including ones the engine adds, falls through to UnknownError.
        /// </summary>
        private static PathValidity ToPathValidity(PathUtils.PathValidator.PathValidity validity)
        {
            switch (validity)
            {
                case PathUtils.PathValidator.PathValidity.Valid:
                    return PathValidity.Valid;
                case PathUtils.PathValidator.PathValidity.InvalidCharacters:
                    return PathValidity.InvalidCharacters;
                case PathUtils.PathValidator.PathValidity.TooLong:
                    return PathValidity.TooLong;
                case PathUtils.PathValidator.PathValidity.TooManyDirectories:
                    return PathValidity.TooManyDirectories;
            }
            return PathValidity.UnknownError;
        }
    }
}
