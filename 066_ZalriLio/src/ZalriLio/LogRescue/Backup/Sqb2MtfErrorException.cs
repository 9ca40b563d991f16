using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
	/// <summary>
	/// An error (code 500 or above) that stopped SQB2MTF converting a compressed backup.
	/// </summary>
	[Serializable, EditorBrowsable(EditorBrowsableState.Never)]
	public class Sqb2MtfErrorException : Sqb2MtfException
	{
		internal Sqb2MtfErrorException(int errorCode, string filename, string message)
			: base(errorCode, filename, message)
		{
		}
	}
}
