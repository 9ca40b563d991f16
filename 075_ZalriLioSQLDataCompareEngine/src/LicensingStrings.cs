/*
 * Trial and licence notices. DaysLeft takes a day count as {0} and the two expiry notices take the
 * expiry date as {0}. The one-day and zero-day cases have their own fixed texts with no
 * placeholder.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
    internal static class LicensingStrings
    {
        public const string ProductName = "SQL Comparison SDK";
        public const string DaysLeft = "You have {0} day(s) left of your free trial";
        public const string OneDayLeft = "You have one day left of your free trial";
        public const string NoDaysLeft = "You have no days left of your free trial";
        public const string LicenseNotValid = "You do not have a valid license for the SQL Comparison SDK";
        public const string LicenseExpireTitle = "ZalriLio SQL Comparison SDK";
        public const string NotLicensed = "This is not a licensed copy of the SQL Comparison SDK";
        /// <summary>
        /// The \r\n\r\n pairs put blank lines between paragraphs, and {0} is the only placeholder.
        /// </summary>
        public const string LicenseHasExpired = "This application was produced with an unlicensed copy of the ZalriLio SQL Comparison SDK which expired on {0}.\r\n\r\nPlease see the online help or go to our website at www.zalrilio.com to find out how to license these components.\r\n\r\n(c) ZalriLio Software Ltd 2012";
        public const string LicenseWillExpire = "This application was produced with an unlicensed copy of the ZalriLio SQL Comparison SDK which will expire on {0}.\r\n\r\nPlease see the online help or go to our website at www.zalrilio.com to find out how to license these components.\r\n\r\n(c) ZalriLio Software Ltd 2012";
    }
}
