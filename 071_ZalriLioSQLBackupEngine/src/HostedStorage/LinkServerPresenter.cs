/*
 * Drives the link-server view for one server, and SetServer must be called first. SetServer stores
 * the server and sets the icons, message and buttons from the platform support check and the
 * server's current storage type. LinkS3 and LinkAzure start one authentication through the token
 * source, and the m_RequestInProgress flag turns away further attempts until the callback clears
 * it. TokenReceivedCallBack then shows success or the error, clears ChangesPending and raises
 * LinkAccountNotification; with HostedStorageTokenSource it runs on a thread-pool thread.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
	public class LinkServerPresenter
	{
		private readonly IHostedStorageTokenSource m_TokenSource;
		private readonly ILinkServerView m_View;
		/// <summary>
		/// Set only after Link has started a request, and read by the callback for the success
		/// message.
		/// </summary>
		private string m_HostedStorageBucket;
		private string m_HostedStorageToken;
		/// <summary>
		/// Set under the lock in Link and cleared by the callback, so only one authentication is
		/// outstanding at a time.
		/// </summary>
		private bool m_RequestInProgress;

		private IServer m_Server;

		public LinkServerPresenter(ILinkServerView view, IHostedStorageTokenSource tokenSource)
		{
			m_View = view;
			m_TokenSource = tokenSource;
		}
		public bool ChangesPending { get; set; }
		public void SetServer(IServer server)
		{
			m_Server = server;

			string checkSeverSupportErrorMessage;
			if (!HostedStorageUtils.IsSupportedBy(server, out checkSeverSupportErrorMessage))
			{
				m_View.SetMessage(string.Empty);
				m_View.ShowNotLinkedIcon();
				m_View.EnableLinkButton(false);
				m_View.EnableHostedStorageFeature(false, checkSeverSupportErrorMessage);
			}
			else
			{
				m_View.EnableHostedStorageFeature(true,
					string.Empty);

				// Each linked type disables text input and shows the bucket or container;
				// GenericS3 also shows the custom endpoint, and an unlisted type throws.
				switch (server.HostedStorageType)
				{
					case HostedStorageType.None:
						m_View.SetMessage(string.Empty);
						m_View.EnableLinkButton(true);
						m_View.ShowNotLinkedIcon();
						break;

					case HostedStorageType.AmazonS3:
						m_View.EnableUserTextBoxInput(false);
						m_View.EnableLinkButton(true);
						m_View.ShowSuccessIcon();
						m_View.SetMessage("Server linked to AWS S3 Bucket: " +
							server.HostedStorageS3BitBucket);
						break;

					case HostedStorageType.Azure:
					case HostedStorageType.GenericAzure:
						m_View.EnableUserTextBoxInput(false);
						m_View.EnableLinkButton(true);
						m_View.ShowSuccessIcon();
						m_View.SetMessage("Server linked to Azure container: " +
							server.HostedStorageS3BitBucket);
						break;

					case HostedStorageType.GenericS3:
						m_View.EnableUserTextBoxInput(false);
						m_View.EnableLinkButton(true);
						m_View.ShowSuccessIcon();
						m_View.SetMessage("Server linked to S3 Bucket: " +
							server.HostedStorageS3BitBucket + " at " +
							server.HostedStorageS3CustomEndpoint);
						break;

					default:
						throw new ArgumentOutOfRangeException("hostedStorageType", "Unknown HostedStorageType");
				}
			}
		}

		public void Unlink()
		{
			m_Server.UnLinkHostedStorageS3Bitbucket();
			m_View.SetMessage(string.Empty);
			m_View.ShowNotLinkedIcon();
		}

		public void LinkS3(
			string s3Key,
			string s3Secret,
			string s3Bucket,
			string s3StorageClass,
			string customS3Endpoint = null)
		{
			var auth = new S3Authentication(s3Key, s3Secret, s3Bucket, customS3Endpoint);
			// The storage class and endpoint are recorded on the server only when a request was
			// actually started; a call made while one is in progress is dropped silently.
			if (Link(auth, S3TokenReceivedCallBack))
			{
				m_Server.HostedStorageS3StorageClass = s3StorageClass;
				m_Server.HostedStorageS3CustomEndpoint = customS3Endpoint;
				m_HostedStorageBucket = s3Bucket;
			}
		}

		public void LinkAzure(
			string azureKey,
			string azureSecret,
			string azureContainer,
			string customEndpoint = null)
		{
			var auth = new S3Authentication(azureKey, azureSecret, azureContainer, isAzure: true,
				customEndpoint: customEndpoint);
			if (Link(auth, AzureTokenReceivedCallBack))
			{
				m_HostedStorageBucket = azureContainer;
			}
		}

		public void CommitChanges()
		{
		}

		private bool Link(S3Authentication auth, EventHandler<HostedAuthorisationResponse> callback)
		{
			// The lock makes the check and the set one step, so two quick calls cannot both start
			// a request.
			lock (this)
			{
				if (m_RequestInProgress)
				{
					// A request is in progress. Don't queue up another one
					return false;
				}

				m_RequestInProgress = true;
			}

			m_View.ShowBusyIcon();
			m_View.EnableUserTextBoxInput(false);
			m_View.EnableLinkButton(false);
			m_View.SetMessage("Linking server...");

			// The view is put into its busy state before authentication is queued, so the
			// callback's updates land after it.
			m_TokenSource.Authenticate(m_Server, auth, callback);

			return true;
		}

		private void S3TokenReceivedCallBack(object sender, HostedAuthorisationResponse response) => TokenReceivedCallBack(sender, response, "S3 bucket");

		private void AzureTokenReceivedCallBack(object sender, HostedAuthorisationResponse response) => TokenReceivedCallBack(sender, response, "Azure container");

		private void TokenReceivedCallBack(object sender, HostedAuthorisationResponse response, string description)
		{
			// Cleared first, so a new link attempt is allowed whatever the outcome.
			m_RequestInProgress = false;
			if (response == null)
			{
				m_View.EnableUserTextBoxInput(true);
				m_View.ShowErrorIcon();
				m_View.SetMessage("Internal error: null token response");
				ChangesPending = false;
				return;
			}
			// Exit code 0 means linked, giving a success message and a server refresh; any other
			// code shows the response's shortened ErrorMessage and re-enables input.
			if (response.ExitCode == 0)
			{
				m_View.ShowSuccessIcon();
				m_View.SetMessage("Server successfully linked to " + description + ": " + m_HostedStorageBucket);
				m_View.ChangesReady();

				// Request update from server so it updates its internal data.
				m_Server?.RefreshServerInformation();
				ChangesPending = false;
			}
			else
			{
				m_View.EnableUserTextBoxInput(true);
				m_View.ShowErrorIcon();
				m_View.SetMessage(response.ErrorMessage);
				ChangesPending = false;
			}
			// Raised for every non-null response, with IsValid true only for exit code 0; a null
			// response returns before this point.
			if (LinkAccountNotification != null)
			{
				LinkAccountNotification(this, new LinkAccountNotificationArgs(response.ExitCode == 0));
			}
		}

		public event LinkAccountNotificationHandler LinkAccountNotification;

		public delegate void LinkAccountNotificationHandler(object sender,
			LinkAccountNotificationArgs args);

		public class LinkAccountNotificationArgs : EventArgs
		{
			public LinkAccountNotificationArgs(bool isValid)
			{
				IsValid = isValid;
			}

			public bool IsValid { get; }
		}
	}
}
