/*
 * Carries one validity flag, fixed at construction and read through IsValid.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Synchronization
{
	public class ValidationChangedEventArgs : EventArgs
	{
		private readonly bool mbIsValid;

		public ValidationChangedEventArgs(bool isValid)
		{
			mbIsValid = isValid;
		}

		public bool IsValid
		{
			get { return mbIsValid; }
		}
	}
}
