/*
 * Any license type other than ReadOnly, Expired or None counts as professional-equivalent,
 * including Trial and Lite.
 */
namespace ZalriLio.SQLBackup.Engine
{ 
    public static class LicenseTypeExtensions
    {

        public static bool IsEquivalentToProfessional(this LicenseType type)
        {
            return type != LicenseType.ReadOnly && type != LicenseType.Expired && type != LicenseType.None;
        }
    }
}
