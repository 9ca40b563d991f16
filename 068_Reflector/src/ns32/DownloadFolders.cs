/*
 * Chooses the folders the updater downloads into and loads named images from resources.
 * GetDownloadFolder tries a user-level environment variable, then a subfolder of the temp path,
 * and falls back to the temp path itself when the folder can't be created, isn't writable or
 * anything throws. Nothing is cached, so each call repeats the checks. GetUpdateFolder builds on
 * it.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Drawing;
using System.IO;

using App.Resources;
using ZalriLio.Update;

namespace ns32
{
	internal static class DownloadFolders
	{
		public static Image LoadImage(string name)
		{
			string resourceName = string.Format(StringTable2.StringSegment003(), typeof(ZalriLio.Update.UpdateClient).Namespace, name);
			return ImageService.Current.method_0(resourceName);
		}

		internal static string GetDownloadFolder()
		{
			string text = null;
			try
			{
				text = Environment.GetEnvironmentVariable(StringTable2.TextAt229158Len12(), EnvironmentVariableTarget.User);
			}
			catch (NullReferenceException)
			{
			}
			if (string.IsNullOrEmpty(text))
			{
				text = Path.Combine(Path.GetTempPath(), StringTable2.TextAt10752Len16());
			}
			try
			{
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				if (!DownloadFolders.HasWriteAccess(text))
				{
					text = Path.GetTempPath();
				}
			}
			catch (Exception)
			{
				text = Path.GetTempPath();
			}
			return text;
		}

		/// <summary>
		/// Scans explicit and inherited rules; a rule counts if it grants WriteData or Write and
		/// names the user's own account SID or, for non-account SIDs, a group in the user's token.
		/// Any matching Deny returns false at once, otherwise at least one matching Allow is
		/// needed; a SecurityException also yields false.
		/// </summary>
		private static bool HasWriteAccess(string folder)
		{
			bool flag = false;
			try
			{
				WindowsIdentity current = WindowsIdentity.GetCurrent();
				DirectorySecurity accessControl = Directory.GetAccessControl(folder);
				AuthorizationRuleCollection accessRules = accessControl.GetAccessRules(true, true, typeof(SecurityIdentifier));
				foreach (FileSystemAccessRule fileSystemAccessRule in accessRules)
				{
					SecurityIdentifier securityIdentifier = (SecurityIdentifier)fileSystemAccessRule.IdentityReference;
					if (((fileSystemAccessRule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData || (fileSystemAccessRule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write) && ((securityIdentifier.IsAccountSid() && (current.User == securityIdentifier)) || (!securityIdentifier.IsAccountSid() && current.Groups.Contains(securityIdentifier))))
					{
						if (fileSystemAccessRule.AccessControlType == AccessControlType.Deny)
						{
							return false;
						}
						flag = true;
					}
				}
				return flag;
			}
			catch (System.Security.SecurityException)
			{
			}
			return false;
		}

		internal static string GetUpdateFolder()
		{
			string result;
			try
			{
				string text = Path.Combine(DownloadFolders.GetDownloadFolder(), StringTable2.StringSegment002());
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				result = text;
			}
			catch (Exception)
			{
				// On any failure the plain download folder is returned, which runs
				// GetDownloadFolder a second time.
				result = DownloadFolders.GetDownloadFolder();
			}
			return result;
		}
	}
}
