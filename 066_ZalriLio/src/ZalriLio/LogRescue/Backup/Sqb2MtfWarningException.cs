using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Backup
{
	/// <summary>
	/// A warning (code below 500) that SQB2MTF reported while converting a compressed backup.
	/// </summary>
	[Serializable, EditorBrowsable(EditorBrowsableState.Never)]
	public class Sqb2MtfWarningException : Sqb2MtfException
	{
		internal Sqb2MtfWarningException(int errorCode, string filename, string message)
			: base(errorCode, filename, message)
		{
		}
	}
}
