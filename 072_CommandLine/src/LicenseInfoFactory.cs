/*
 * Builds about-box display data from a license string. FormatMessage fills a resource template
 * with a version string, using the HTML template or the plain one. GetLicenseInfo parses the
 * license through LicenseQuery and copies its status, seat name, validity, serial number and seat
 * owner into a LogoInfo. Empty or null values are replaced with resource placeholders. An
 * exception anywhere in parsing yields a fallback LogoInfo instead.
 */
using System;

internal class LicenseInfoFactory
{
    private LicenseInfoFactory() {}

    //generates a message, the bool param declares whether the message is for HTML
    internal static string FormatMessage(string dalbeBexVersion, bool HTML)
    {
        // The version is substituted for the template's format placeholders, and a malformed
        // placeholder in the template makes string.Format throw.
        return string.Format(HTML ? ZalriLio.Licensing.Client.ClientResources.getHtmlAboutBoxMessage() : ZalriLio.Licensing.Client.ClientResources.getAboutBoxMessage(),
            dalbeBexVersion);
    }

    internal static LogoInfo GetLicenseInfo(string licensingInfo, string sProductUg)
    {
        LogoInfo productInformation = new LogoInfo();

        try
        {
            LicenseQuery licenseInformation = new LicenseQuery();
            licenseInformation.parseLicense(licensingInfo);
            productInformation.Logo = licenseInformation.getLicenseStatus();

            if (productInformation.Logo == null)
                productInformation.Logo = ZalriLio.Licensing.Client.ClientResources.getUnknownLicenseStatus();

            productInformation.Subtitle = sProductUg;

            productInformation.Title = licenseInformation.getSeatName();

            // The seat name is compared with the empty string only, so a null seat name is kept as
            // it is.
            if (productInformation.Title == "")
                productInformation.Title = ZalriLio.Licensing.Client.ClientResources.getUnknownSeatName();

            string p = licenseInformation.getValid();

            //p may be null because the license may not have a valid tag
            switch (p)
            {
                case "false":
                    productInformation.IsVisible = false;
                    break;

                // Only the exact text "false" hides the item; a missing tag, "true" or any other
                // text, such as "False", leaves it visible.
                case null:
                case "true":
                default:
                    productInformation.IsVisible = true;
                    break;
            }

            productInformation.Notes = licenseInformation.getSerialNumber();

            if (productInformation.Notes == "")
                productInformation.Notes = ZalriLio.Licensing.Client.ClientResources.getUnknownSerialNumber();

            // The seat owner is copied without a placeholder, so an empty or null owner stays that
            // way.
            productInformation.Footer = licenseInformation.getSeatOwner();
        }
        catch (Exception)
        {
            productInformation.Logo = ZalriLio.Licensing.Client.ClientResources.getUnknownLicenseStatus();
            productInformation.Subtitle = sProductUg;
            productInformation.IsVisible = true;
            productInformation.Title = ZalriLio.Licensing.Client.ClientResources.getUnknownSeatName();
            // The raw input appears where the serial number would be, and the footer is cleared.
            productInformation.Notes = licensingInfo;
            productInformation.Footer = "";
        }
        return productInformation;
    }
}
