/*
 * Finds a persistent user id, first from a one-time userdata file in isolated storage, then from a
 * Tag value under a current-user registry key. When neither holds one, it creates a GUID. An id
 * found in the file is copied into the registry and the file is deleted, so later calls read the
 * registry. Each call goes to storage again, because nothing is kept in memory.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using ZalriLio.Analytics.Sender.ApiClient;

namespace ZalriLio.Analytics.Sender
{
	public class SimpleUserIdentifier : IUserIdentifier
	{
		private const string c_AnalyticsTagName = "Tag";
		private const string c_InstallerTagName = "Tag";
		private const string c_FileName = "userdata";

		private readonly string m_AnalyticsSubKey;
		private readonly IsolatedStorageFile m_IsolatedStorageFile;

		public SimpleUserIdentifier(string analyticsSubKey, IsolatedStorageFile isolatedStorageFile)
		{
			if(analyticsSubKey.IsNullOrWhiteSpace())
				throw new ArgumentException("analyticsSubKey must be a valid string path to the analytics subkey where the users tag is stored");
			if(isolatedStorageFile == null)
				throw new ArgumentNullException("isolatedStorageFile");

			m_AnalyticsSubKey = analyticsSubKey;
			m_IsolatedStorageFile = isolatedStorageFile;
		}

		public string IdentifyUser()
		{
			if(IsolatedStorageFileExists(m_IsolatedStorageFile))
			{
				var sucID = ReadIdFromIsolatedStorageFile(m_IsolatedStorageFile).Trim();
				if(!sucID.IsNullOrWhiteSpace())
					SetTag(sucID);
				// The file is deleted even when its content is blank, so a blank file is used up
				// once and the registry path decides from then on.
				m_IsolatedStorageFile.DeleteFile(c_FileName);
				if(!sucID.IsNullOrWhiteSpace())
					return sucID;
			}

			using (var sendingUsageCounterKey = Registry.CurrentUser.OpenSubKey(m_AnalyticsSubKey))
			{
				// A missing key and a blank Tag both lead to a fresh GUID, which SetTag stores
				// before it is returned.
				if(sendingUsageCounterKey == null || (sendingUsageCounterKey.GetValue(c_AnalyticsTagName) as string).IsNullOrWhiteSpace())
				{
					var id = Guid.NewGuid().ToString().Trim();
					SetTag(id);
					return id;
				}

				return ((string) sendingUsageCounterKey.GetValue(c_AnalyticsTagName)).Trim();
			}
		}

		private static bool IsolatedStorageFileExists(IsolatedStorageFile isolatedStorageFile)
		{
			try
			{
				using (new IsolatedStorageFileStream(c_FileName, FileMode.Open, isolatedStorageFile))
				{
					return true;
				}
			}
			catch
			{
				// Any exception, not only a missing file, is treated as meaning there is no file.
				return false;
			}
		}

		private string ReadIdFromIsolatedStorageFile(IsolatedStorageFile isolatedStorageFile)
		{
			using (var stream = new IsolatedStorageFileStream(c_FileName, FileMode.Open, isolatedStorageFile))
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}

		private void SetTag(string tagValue)
		{
			// CreateSubKey opens the key if it exists and creates it otherwise, so the same call
			// serves first-time and repeat writes.
			var key = Registry.CurrentUser.CreateSubKey(m_AnalyticsSubKey);
			key.SetValue(c_AnalyticsTagName, tagValue, RegistryValueKind.String);
			key.Close();
		}
	}
}
