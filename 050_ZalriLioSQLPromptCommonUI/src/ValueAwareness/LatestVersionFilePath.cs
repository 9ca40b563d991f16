/*
 * Locates the LatestVersion file in application data, either for this product version or, through
 * ForPreviousProductVersion, under the last major version's product directory.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Core.IO.ApplicationData;
using ZalriLio.SqlPrompt.Core.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
	internal sealed class LatestVersionFilePath : ApplicationDataFilePath
	{
		private readonly IApplicationDataPath _applicationDataPath;

		public LatestVersionFilePath(IApplicationDataPath applicationDataPath)
			: base(applicationDataPath, "LatestVersion")
		{
			_applicationDataPath = applicationDataPath;
		}

		/// <summary>
		/// Used only by ForPreviousProductVersion to name an explicit product directory.
		/// </summary>
		private LatestVersionFilePath(IApplicationDataPath applicationDataPath, string productDirectory)
			: base(applicationDataPath, productDirectory, "LatestVersion")
		{
		}

		public LatestVersionFilePath ForPreviousProductVersion() =>
			new LatestVersionFilePath(_applicationDataPath, ProductInfo.ProductNameAndLastMajorVersion);
	}
}
