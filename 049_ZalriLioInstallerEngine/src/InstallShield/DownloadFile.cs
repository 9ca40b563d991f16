/*
 * Pairs a download URL with the file name to store it under. Both are fixed at construction and
 * exposed read-only through the interface.
 */
using System;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.InstallShield
{
	[Serializable]
	public sealed class DownloadFile : IDownloadFile
	{
		private readonly string m_FileName;

		private readonly string m_Url;

		public DownloadFile(string url, string fileName)
		{
			m_Url = url;
			m_FileName = fileName;
		}

		#region IDownloadFile Members

		public string FileName
		{
			get { return m_FileName; }
		}

		public string Url
		{
			get { return m_Url; }
		}

		#endregion
	}
}
