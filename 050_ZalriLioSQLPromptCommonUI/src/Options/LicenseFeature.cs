/*
 * Internal string constants naming two license features: login required and trial advertising.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    static class LicenseFeature
    {
        internal const string LoginRequired = "LoginRequired";
        internal const string AdvertiseSQLPromptTrial = "AdvertiseSqlPromptTrial";
    }
}
