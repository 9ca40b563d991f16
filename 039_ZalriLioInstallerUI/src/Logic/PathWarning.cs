/*
 * Pre-install warning for one path validity result. The constructor builds the message once from
 * the validity and an optional product name; BlocksInstall is stored as given.
 */
using System;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Resources;

namespace ZalriLio.Installer.UI.Logic
{
    class PathWarning : IPreInstallationWarning
    {
        public PathWarning(PathValidity validity, bool blocksInstall, string product = null)
        {
            Message = ConstructErrorMessageFromPathValidity(validity, product);
            BlocksInstall = blocksInstall;
            Validity = validity;
        }

        public PathValidity Validity { get; }

        public string Message { get; }
        public bool BlocksInstall { get; }

        /// <summary>
        /// With a product, a recursive call without one builds the bare message for the validity,
        /// and the product format string combines it with the name. Ok yields a null message, and
        /// an undefined enum value throws ArgumentOutOfRangeException.
        /// </summary>
        private string ConstructErrorMessageFromPathValidity(PathValidity validity, string product = null)
        {
            if (product != null)
            {
                return string.Format(UserFacingStrings.Path_ProductWarningStringFormat, product, ConstructErrorMessageFromPathValidity(validity));
            }

            switch (validity)
            {
                case PathValidity.Ok:
                    return null;
                case PathValidity.NullOrEmpty:
                    return UserFacingStrings.Path_NullOrEmpty;
                case PathValidity.TooLong:
                    return UserFacingStrings.Path_TooLong;
                case PathValidity.HasInvalidCharacters:
                    return UserFacingStrings.Path_HasInvalidCharacters;
                case PathValidity.Invalid:
                    return UserFacingStrings.Path_Invalid;
                default:
                    throw new ArgumentOutOfRangeException(nameof(validity), validity, null);
            }
        }
    }
}
