/*
 * Two constant feature name strings, one for each named feature group.
 */
namespace ZalriLio.Installer.Model
{
    public static class FeatureNames
    {
        public const string SSMS = "SSMS_All";
        public const string VS = "VS_All";
    }
}
