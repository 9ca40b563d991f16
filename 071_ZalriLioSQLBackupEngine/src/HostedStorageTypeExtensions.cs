/*
 * Reports folder and tag support, which is true only for the AmazonS3 and GenericS3 hosted storage
 * types.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public static class HostedStorageTypeExtensions
    {
        public static bool SupportsFoldersAndTags(this HostedStorageType type)
        {
            return type == HostedStorageType.AmazonS3 || type == HostedStorageType.GenericS3;
        }
    }
}
