using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Runtime.InteropServices;	

namespace ZalriLio.Update
{
	/// <summary>
	/// Represents an update. 
	/// </summary>
	public class ApplicationUpdate
	{
		string applicationName = string.Empty;
		string updateName = string.Empty;
		Version version = new Version(0,0,0,0);
		string detailsUrl = string.Empty;
		string downloadUrl = string.Empty;
		long size = 0;
		string supportContractText = string.Empty;
		string updateType = string.Empty;
		string description = string.Empty;
		string warning = string.Empty;
		int logID = 0;
		/// <summary>
		/// Holds the request that produced this update, so follow-up actions can reuse its product
		/// name, version and identifiers.
		/// </summary>
		UpdateCheckRequest originalRequest = null;
		int updateID = 0;
		ImagesEnum image = ImagesEnum.info;

	
		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		/// <value>The name of the application.</value>
		public string ApplicationName
		{
			set
			{
				this.applicationName = value;				
			}
			get
			{
				return applicationName;
			}
		}
		/// <summary>
		/// Gets or sets the name of the update.
		/// </summary>
		/// <value>The name of the update.</value>
		public string UpdateName
		{
			set
			{
				this.updateName = value;
			}
			get
			{
				return updateName;
			}
		}
		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value>The version.</value>
		public Version Version
		{
			set
			{
				this.version = value;
			}
			get
			{
				return version;
			}
		}
		/// <summary>
		/// Gets or sets the url to the more details.
		/// </summary>
		/// <value>The url.</value>
		public string DetailsUrl
		{
			set
			{
				this.detailsUrl = value;
			}
			get
			{
				return detailsUrl;
			}
		}
		/// <summary>
		/// Gets or sets the url where the download is located.
		/// </summary>
		/// <value>The url.</value>
		public string DownloadUrl
		{
			set
			{
				this.downloadUrl = value;
			}
			get
			{
				return downloadUrl;
			}
		}
		/// <summary>
		/// Gets or sets the size of the download. In bytes
		/// </summary>
		/// <value>The size.</value>
		public long Size
		{
			set
			{
				this.size = value;
			}
			get
			{
				return size;
			}
		}
		/// <summary>
		/// Gets the size of the download as a MB string.
		/// </summary>
		/// <value>The size text.</value>
		public string SizeAsText
		{
			get
			{
				// Integer division truncates to whole megabytes, where 1 MB is 1048576 bytes (1024
				// × 1024). For example, 5,000,000 bytes shows as "4 MB", and anything under 1 MB
				// shows as "0 MB".
				return string.Format("{0} MB", size/1048576);
			}
		}
		/// <summary>
		/// Gets or sets the text if the user needs an active support contract.
		/// </summary>
		/// <value>The support contract flag.</value>
		public string SupportContractText
		{
			set
			{
				this.supportContractText = value;
			}
			get
			{
				return supportContractText;
			}
		}
		/// <summary>
		/// Gets or sets the type of the update.
		/// </summary>
		/// <value>The type of the update.</value>
		public string UpdateType
		{
			set
			{
				this.updateType = value;
			}
			get
			{
				return updateType;
			}
		}
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			set
			{
				this.description = value;
			}
			get
			{
				return description;
			}
		}
		/// <summary>
		/// Gets or sets the warning.
		/// </summary>
		/// <value>The warning.</value>
		public string Warning
		{
			set
			{
				this.warning = value;
			}
			get
			{
				return warning;
			}
		}
		/// <summary>
		/// Gets or sets the log ID.
		/// </summary>
		/// <value>The log ID.</value>
		public int LogID
		{
			set
			{
				this.logID = value;				
			}
			get
			{
				return logID;
			}
		}

		/// <summary>
		/// Gets or sets the original request.
		/// </summary>
		/// <value>The original request.</value>
		public UpdateCheckRequest OriginalRequest
		{
			set
			{
				originalRequest = value;
			}
			get
			{
				return originalRequest;
			}
		}
		/// <summary>
		/// Gets or sets the update ID.
		/// </summary>
		/// <value>The update ID.</value>
		public int UpdateID
		{
			get
			{
				return updateID;
			}
			set
			{
				updateID = value;
			}
		}

		public ImagesEnum Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// Uses the application name rather than the update name, so two updates for the same
			// application differ only by version in this text.
			return string.Format("{0} - {1}", ApplicationName, this.version);
		}
	}
}
