/*
 * Runs S3 or Azure credential checks off the calling thread. Authenticate wraps the server,
 * credentials and callback in a private request object and queues it on the thread pool. The
 * worker then calls the server's S3Authenticate and reports through the callback. The callback
 * therefore runs on a thread-pool thread and receives a HostedAuthorisationResponse whose exit
 * code is 0 on success, the server's code on failure, or -1 if the call threw. GetErrorMessage
 * separately turns a WebException into a user-facing message and logs the cause.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
	public class HostedStorageTokenSource : IHostedStorageTokenSource
	{
		public void Authenticate(IServer server, S3Authentication data, EventHandler<HostedAuthorisationResponse> requestComplete)
		{
			var request = new HostedAuthorisationRequest(server, data, requestComplete);
			ThreadPool.QueueUserWorkItem(GetAuthorisationTokenWorker, request);
		}

		private void GetAuthorisationTokenWorker(object request)
		{
			var req = (HostedAuthorisationRequest)request;
			try
			{
				string errorMessage;
				var exitCode = req.Server.S3Authenticate(req.S3Authentication, out errorMessage);
				// A nonzero code without text gets a generated message, e.g. code 5 gives "Failed
				// to Authorize S3 Account error code 5", so the response's ErrorMessage is not
				// null; a zero code keeps whatever text came back.
				if (exitCode != 0 && string.IsNullOrEmpty(errorMessage))
				{
					errorMessage = string.Format("Failed to Authorize S3 Account error code {0}", exitCode);
				}

				// call back to user
				req.RequestComplete(this, new HostedAuthorisationResponse(exitCode, errorMessage));
			}
			catch (Exception exception)
			{
				// call back to user
				req.RequestComplete(this, new HostedAuthorisationResponse(-1, exception.Message));
			}
		}

		private string GetErrorMessage(WebException ex)
		{
			if (ex.Status == WebExceptionStatus.ProtocolError)
			{
				// For ProtocolError the response is an HttpWebResponse, so its status code picks
				// the message: 404, 401 and 400 get specific text, and any other status is logged
				// and gets a generic message.
				if (((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.NotFound)
				{
					return "Incorrect SQL Backup Pro Hosted Storage service address.";
				}
				if (((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Unauthorized)
				{
					return "Email address or password is incorrect.";
				}
				if (((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.BadRequest)
				{
					using (var streamReader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8, false))
					{
						// Only the string after the "error" key is used, with underscores turned
						// into spaces, e.g. "invalid_grant" is shown as "Error: invalid grant".
						var error = HostedStorageUtils.GetStringFromJson(streamReader.ReadToEnd(), "error");
						if (!string.IsNullOrEmpty(error))
						{
							Logging.LogError("Token OAuth 2.0 API returned error: " + error);
							return "Error: " + error.Replace("_", " ");
						}

						Logging.LogError("API call to Hosted Storage OAuth failed, but there was no error returned in the body of the HTTP response.");
						return "Invalid request.";
					}
				}

				Logging.LogError("Authorisation token request for SQL Backup Pro Hosted Storage failed.");
				Logging.LogError("The HTTP status code was: " + ((HttpWebResponse)ex.Response).StatusCode);
				return "Communication to SQL Backup Pro Hosted Storage failed. Contact ZalriLio Support.";
			}
			
			if (ex.Status == WebExceptionStatus.ConnectFailure)
			{
				Logging.LogError("Connection to SQL Backup Pro Hosted Storage API failed. Check internet connection and retry.");
				return "Could not connect to SQL Backup Pro Hosted Storage. Check your internet connection and retry.";
			}
			
			if (ex.Status == WebExceptionStatus.NameResolutionFailure)
			{
				Logging.LogError("Authorisation token request for SQL Backup Pro Hosted Storage failed because the API URL could not be resolved.");
				return "Connection to SQL Backup Pro Hosted Storage API failed. Check internet connection and retry.";
			}

			if (ex.Status == WebExceptionStatus.Timeout)
			{
				Logging.LogError("Authorisation token request for SQL Backup Pro Hosted Storage failed due to network timeout.");
				return "Attempt to connect to SQL Backup Pro Hosted Storage timed out.";
			}

			if (ex.Status == WebExceptionStatus.TrustFailure)
			{
				Logging.LogError("Could not validate SSL certificate of SQL Backup Pro Hosted Storage service. Self signed certificate?");
				return "Could not validate SSL certificate of SQL Backup Pro Hosted Storage service.";
			}

			Logging.LogError("Error acquiring Hosted Storage Token");
			return "Error with authentication. Unknown error.";
		}

		/// <summary>
		/// Immutable bundle passed as the single state object that ThreadPool.QueueUserWorkItem
		/// allows.
		/// </summary>
		private class HostedAuthorisationRequest
		{
			public HostedAuthorisationRequest(IServer server, S3Authentication request, EventHandler<HostedAuthorisationResponse> requestComplete)
			{
				Server = server;
				S3Authentication = request;
				RequestComplete = requestComplete;
			}

			public IServer Server { get; }
			public S3Authentication S3Authentication { get; }
			public readonly EventHandler<HostedAuthorisationResponse> RequestComplete;
		}
	}
}
