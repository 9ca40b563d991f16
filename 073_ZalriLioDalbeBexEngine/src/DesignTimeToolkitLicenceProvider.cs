/*
 * Gets a toolkit licence by asking the licensing client shim for the current product licence and
 * translating the answer. A licensed product gives a licence built from its legacy serial, and a
 * trial gives a temporary licence that ends one day from now. Anything else throws a
 * LicenseException with the not-licensed message. Engine logging is passed into the shim through a
 * logger adapter.
 */
using System;
using System.ComponentModel;
using ZalriLio.SQLToolkit.Engine.Licensing;
using Zalrilio.Client.Common.Domain;
using ZalriLio.Client.Shims.Common;
using LicensingStrings = ZalriLio.SQLDataCompare.Engine.LicensingStrings;

namespace ZalriLio.DalbeBex.Engine
{
    class DesignTimeToolkitLicenceProvider
    {
        internal static ToolkitLicence GetDesignTimeLicence(Type type, object instance, bool allowExceptions)
        {
            var productInformation = new ProductInformation
            {
                MajorVersion = 12,
                ProductCode = 8,
                ProductName = "SQL Toolkit",
                ProductDisplayName = "SQL Comparison SDK",
                IsAutomatedSession = true
            };

            var licensingClient = new ZalriLio.Client.ActivationPluginShim.LicensingClient(productInformation, GetZalriLioClientShimLogger());
            var licence = licensingClient.GetLicence();

            // Licensed is tested before trial, so a licence reporting both is treated as licensed.
            if (licence.IsLicensed)
            {
                return new ToolkitLicence(licence.LegacySerial);
            }

            if (licence.IsTrial)
            {
                // ToolkitLicence stores this as a "T:"-prefixed date, and its ExpiryDate parses
                // that date back out.
                return new ToolkitLicence(DateTime.Now.AddDays(1));
            }

            throw new LicenseException(type, instance, LicensingStrings.NotLicensed);
        }

        private static DefaultZalriLioClientLogger GetZalriLioClientShimLogger()
        {
            var logger = EngineLogger.Engine;
            return new DefaultZalriLioClientLogger(logInfo: s => logger.LogInformation(s), logWarning: s => logger.LogWarning(s), logError: s => logger.LogError(s), logWarningWithException: (s, e) => logger.LogWarning(e, s), logErrorWithException: (s, e) => logger.LogError(e, s));
        }
    }
}
