/*
 * Reports the user name and domain name of the account running the process, read from Environment.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;

namespace ZalriLio.Client.ActivationPluginShim.Providers
{
	public class WindowsUserProvider : IWindowsUserProvider
	{
		public string GetUserName()
		{
			return Environment.UserName;
		}

		public string GetDomainName()
		{
			return Environment.UserDomainName;
		}
	}
}
