/*
 * Marker exception that DownloadManager.DownloadFile catches from method_1 to treat the target
 * file as already complete, reporting it as saved without writing anything.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Update.Download
{
	[Serializable]
	internal class DownloadAlreadyCompletedException : Exception
	{
		public DownloadAlreadyCompletedException()
		{
		}

		public DownloadAlreadyCompletedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected DownloadAlreadyCompletedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
