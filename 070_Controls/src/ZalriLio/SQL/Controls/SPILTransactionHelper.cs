using System;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// Delegate for the method that you want run within the ProgressDialog
	/// </summary>
	public delegate void ProgressDialogStart();

}
