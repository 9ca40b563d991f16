/*
 * Helpers for the hosted storage feature: looking up the web app address per instance in the
 * 64-bit registry view, checking a server's platform requirements, pulling a string out of a JSON
 * body, and joining URI paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
	public static class HostedStorageUtils
	{
		private const string c_DefaultWebApp = "https://hosted-storage.example/";
		private const string c_CloudSettingsRegKey = @"SOFTWARE\ZalriLio\SQL Backup\BackupSettingsGlobal\";

		public const string DefaultS3StorageClass = "standard";

		public static string HostedWebSiteURL
		{
			get
			{
				var arguments = new List<string>();
				// The argument list is empty, so UrlArguments adds nothing and this is the address
				// for the "(LOCAL)" instance.
				return WebAppUrl(null) + UrlArguments(arguments);
			}
		}

		/// <summary>
		/// A new read-only dictionary is built on each access; keys are the storage class values
		/// and values are display names.
		/// </summary>
		public static IReadOnlyDictionary<string, string> S3StorageClasses => new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
		{
			{DefaultS3StorageClass, "Standard"},
			{"standardinfrequentaccess", "Standard - IA"},
			{"reducedredundancy", "Reduced Redundancy"},
			{"glacier", "Glacier"}
		});

		public static string WebAppUrl(string instance)
		{
			if (string.IsNullOrEmpty(instance))
			{
				instance = "(LOCAL)";
			}

			// Reads HostedStorageUri under the instance's subkey; a missing key, a missing value
			// or an empty value falls back to the default address.
			var uri = RegistryWow6432.GetRegKey64(RegHive.s_HkeyLocalMachine, c_CloudSettingsRegKey + instance,
				"HostedStorageUri");

			return !string.IsNullOrEmpty(uri) ? uri : c_DefaultWebApp;
		}

		public static bool IsSupportedBy(IServer server, out string message)
		{
			// The checks run in this order and the first failure sets the message; on success the
			// message is empty, not null.
			if (server.ProcessorType == ProcessorType.IntelIA64 &&
			    server.WindowsVersion == WindowsVersion.NT5_2)
			{
				message =
					"This feature is not available on Itanium-based versions of Windows Server 2003.";
				return false;
			}

			if (server.WindowsVersion == WindowsVersion.NT5_0)
			{
				message = "This feature is not available on Windows 2000.";
				return false;
			}

			if ((server.InstalledDotNetVersions & DotNetVersion.v3_5) == 0 &&
			    (server.InstalledDotNetVersions & DotNetVersion.v4_0CP) == 0 &&
			    (server.InstalledDotNetVersions & DotNetVersion.v4_0FP) == 0)
			{
				message = "The Microsoft .NET 3.5 or .NET 4 Framework must be installed to use this feature.";
				return false;
			}

			if (server.IsS3CloudUploadClientAvailable == false)
			{
				message = "SQL Backup 9.0 server components (or later) must be installed to use this feature.";
				return false;
			}

			message = string.Empty;
			return true;
		}

		public static string GetStringFromJson(string json, string key)
		{
			var nextResult = false;
			// There is no real parsing here: every double-quoted run is matched in order, and the
			// one right after the first case-sensitive match of key is returned, so the value must
			// itself be a string. For {"error":"invalid_grant"} and key "error" the result is
			// "invalid_grant"; null comes back when the key is absent or is the last quoted
			// string.
			var regexStrings = Regex.Matches(json, "\"([^\"]*)\"");
			foreach (Match match in regexStrings)
			{
				if (nextResult)
				{
					return match.Groups[1].Value;
				}

				if (string.Compare(key, match.Groups[1].Value, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					nextResult = true;
				}
			}

			return null;
		}

		public static string CombineUriPaths(string firstHalfOfPath, string secondHalfOfPath)
		{
			if (string.IsNullOrEmpty(firstHalfOfPath))
			{
				throw new ArgumentException("Argument cannot be null or empty string.", "firstHalfOfPath");
			}

			// A slash is added only when missing, so "api" and "api/" both join "OAuth/Token" into
			// "api/OAuth/Token".
			if (firstHalfOfPath[firstHalfOfPath.Length - 1] != '/')
			{
				firstHalfOfPath += "/";
			}

			return firstHalfOfPath + secondHalfOfPath;
		}

		private static string UrlArguments(IList<string> arguments)
		{
			var stringBuilder = new StringBuilder();
			// Writes "?" before the first argument and "&" before each later one: ["a=1","b=2"]
			// gives "?a=1&b=2", and an empty list gives "".
			for (var i = 0; i < arguments.Count; i++)
			{
				if (i == 0)
				{
					stringBuilder.Append("?");
				}

				if (i > 0)
				{
					stringBuilder.Append("&");
				}

				stringBuilder.Append(arguments[i]);
			}

			return stringBuilder.ToString();
		}
	}
}
