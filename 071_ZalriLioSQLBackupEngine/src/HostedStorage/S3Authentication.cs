/*
 * Immutable credentials and target for linking storage. The constructors chain, so KeyId, Secret
 * and Bucket are always set; CustomEndpoint is set only by the last two, and IsAzure only by the
 * last, which puts the container name into Bucket.
 */
namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
	public class S3Authentication
	{
		public S3Authentication(string keyId, string secretId, string bucket)
		{
			KeyId = keyId;
			Secret = secretId;
			Bucket = bucket;
		}

		public S3Authentication(string keyId, string secretId, string bucket, string customEndpoint)
			: this(keyId, secretId, bucket)
		{
			CustomEndpoint = customEndpoint;
		}

		public S3Authentication(string keyId, string secretId, string container, bool isAzure, string customEndpoint)
			: this(keyId, secretId, container)
		{
			IsAzure = isAzure;
			CustomEndpoint = customEndpoint;
		}

		public string KeyId { get; }
		public string Secret { get; }
		public string Bucket { get; }
		public string CustomEndpoint { get; }
		public bool IsAzure { get; }
	}
}
