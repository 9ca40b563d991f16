/*
 * Runs a web service call through the system proxy and, when the proxy answers 407, asks the user
 * for proxy credentials and retries. ProxyServiceCall owns the retry loop. ShowProxyUI gets the
 * credentials from either a plain dialog or the Credential UI prompt, and GetRealm extracts the
 * realm text shown in that prompt from a response header. Other failures propagate unchanged.
 */
using System;
using System.Net;
using System.Security;
using System.Windows.Forms;

namespace ZalriLio.Licensing.Client.UI
{
	public static class Proxy
	{
		/// <summary>
		/// The call returns its result and reports the raw response and any server error message
		/// through out parameters.
		/// </summary>
		public delegate T ActivationCall<T>(out string response, out string errorMessage);

		private struct CredentialResult
		{
			public string User;

			public string Password;

			public string Domain;

			public bool Save;
		}

		public static T ProxyServiceCall<T>(IntPtr parentWindow, WebService.Activation activation, ActivationCall<T> activationCall, T defaultValue, ref bool serverError, out string errorMessage, out string response)
		{
			response = "";
			errorMessage = "";
			activation.Proxy = WebRequest.GetSystemWebProxy();
			activation.Proxy.Credentials = CredentialCache.DefaultCredentials;
			activation.Timeout = 15000;
			CredentialResult empty = new CredentialResult
			{
				Save = false
			};
			T result = defaultValue;
			// Counts attempts: a 407 on attempts 0 to 2 leads to a prompt, so the user is asked at
			// most three times, and a 407 on attempt 3 ends with HTTPProxyAuthFailed.
			int num = 0;

			while (num <= 3)
			{
				try
				{
					result = activationCall(out response, out errorMessage);
					// Any error message counts as a server error, even though a result was
					// returned.
					serverError = !string.IsNullOrEmpty(errorMessage);
					if (empty.Save)
					{
						// Saved credentials are confirmed only after a call has succeeded with
						// them, keyed by the proxy's host name.
						Credui.ConfirmCredentials(WebRequest.DefaultWebProxy.GetProxy(new Uri(activation.Url)).DnsSafeHost, true);
					}
					break;
				}
				catch (WebException exc)
				{
					if (exc.Status != WebExceptionStatus.ProtocolError)
					{
						throw;
					}
					if (((HttpWebResponse)exc.Response).StatusCode != HttpStatusCode.ProxyAuthenticationRequired)
					{
						throw;
					}
					if (num == 3)
					{
						throw new WebException(Properties.Resources.HTTPProxyAuthFailed, exc, exc.Status, exc.Response);
					}
					// Without a parent window no prompt can be shown, so the original 407
					// propagates.
					if (parentWindow == IntPtr.Zero)
					{
						throw;
					}
					empty = ShowProxyUI(parentWindow, num, activation.Url, GetRealm(exc.Response.Headers["X-HTTP-PROXY-REALM"]));
					activation.Proxy.Credentials = new NetworkCredential(empty.User, empty.Password, empty.Domain);
				}
				num++;
			}
			return result;
		}

		private static CredentialResult ShowProxyUI(IntPtr hwnd, int triesSoFar, string sDestUrl, string sRealm)
		{
			CredentialResult result = default(CredentialResult);
			// Windows versions before 5.1 use the EnterPassword dialog, which offers no save
			// choice, so Save stays false there.
			if (Environment.OSVersion.Version.Major < 5 || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 0))
			{
				EnterPassword enterPassword = new EnterPassword(sRealm);
				DialogResult dialogResult = enterPassword.ShowDialog();
				if (dialogResult != DialogResult.OK)
				{
					if (dialogResult == DialogResult.Cancel)
					{
						throw new WebException(Properties.Resources.MessageCancel);
					}
					throw new WebException(Properties.Resources.ErrPassword);
				}
				result.Domain = enterPassword.domain;
				result.User = enterPassword.username;
				result.Password = enterPassword.password;
			}
			else
			{
				Credui.Info info = default(Credui.Info);
				info.pszCaptionText = Properties.Resources.HTTPProxyAuthNeeded;
				info.pszMessageText = sRealm;
				info.hwndParent = hwnd;
				string userName = "";
				Credui.Flags flags = Credui.Flags.SHOW_SAVE_CHECK_BOX | Credui.Flags.EXPECT_CONFIRMATION | Credui.Flags.GENERIC_CREDENTIALS;
				if (triesSoFar > 0)
				{
					// After the first failure, the prompt is forced to show instead of reusing
					// stored credentials.
					flags |= Credui.Flags.ALWAYS_SHOW_UI;
				}
				Credui.ReturnCodes returnCodes = Credui.PromptForCredentials(info, WebRequest.DefaultWebProxy.GetProxy(new Uri(sDestUrl)).DnsSafeHost, 0, ref userName, ref result.Password, ref result.Save, flags);
				if (returnCodes != Credui.ReturnCodes.NO_ERROR)
				{
					if (returnCodes == Credui.ReturnCodes.ERROR_CANCELLED)
					{
						throw new WebException(Properties.Resources.MessageCancel);
					}
					throw new WebException(String.Format(Properties.Resources.ErrCred, returnCodes));
				}
				returnCodes = Credui.ParseUserName(userName, out result.User, out result.Domain);
				switch (returnCodes)
				{
					case Credui.ReturnCodes.NO_ERROR:
						break;
					// A name that cannot be split is used whole, with an empty domain.
					case Credui.ReturnCodes.ERROR_INVALID_ACCOUNT_NAME:
						result.User = userName;
						result.Domain = "";
						break;
					default:
						throw new WebException(String.Format(Properties.Resources.ErrUser, returnCodes));
				}
			}
		return result;
		}

		private static string GetRealm(string header)
		{
			string result = "";
			if (header != null && header.IndexOf("realm=\"") >= 0)
			{
				// For a header containing realm="lab", the start lands just after the opening
				// quote and the text up to the next quote, lab, is returned; when realm=" is
				// absent the result is empty.
				int num = header.IndexOf("realm=\"") + "realm=\"".Length;
				int length = header.IndexOf("\"", num + 1) - num;
				result = header.Substring(num, length);
			}
			return result;
		}
	}
}
