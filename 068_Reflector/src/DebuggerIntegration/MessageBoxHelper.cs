/*
 * Shows message boxes captioned with AssemblyInfo.GetTitle(), filling a format string with one to
 * three arguments through string.Format. Each call first shows a box owned by the given window. If
 * that throws Win32Exception or InvalidOperationException, it shows the same box with no owner
 * instead.
 */
using System;
using System.Windows.Forms;
using AppSupport;

namespace DebuggerIntegration
{
	internal static class MessageBoxHelper
	{
        /// <summary>
        /// Only these two exception types trigger the ownerless retry. Any other exception, or one
        /// thrown by the retry itself, propagates to the caller.
        /// </summary>
        private static DialogResult ShowCore ( IWin32Window owner , string text , string caption )
        {
            DialogResult ret;
            try
            {
                ret = MessageBox.Show ( owner , text , caption );
            }
            catch ( System.ComponentModel.Win32Exception )
            {
                ret = MessageBox.Show ( text , caption );
            }
            catch ( System.InvalidOperationException )
            {
                ret = MessageBox.Show ( text , caption );
            }
            return ret;
        }

		public static DialogResult Show( IWin32Window owner, string text )
		{
			return ShowCore( owner, text, AssemblyInfo.GetTitle());
		}

		public static DialogResult Show ( IWin32Window owner, string format, string arg0)
		{
			return ShowCore( owner, string.Format(format, arg0), AssemblyInfo.GetTitle());
		}

		/// <summary>
		/// Example: format "{0} vs {1}" with "A" and "B" shows "A vs B". A placeholder beyond the
		/// supplied arguments makes string.Format throw FormatException before any box appears.
		/// </summary>
		public static DialogResult Show( IWin32Window owner, string format, string arg0, string arg1)
		{
			return ShowCore( owner, string.Format(format, arg0, arg1), AssemblyInfo.GetTitle());
		}

		public static DialogResult Show( IWin32Window owner, string format, string arg0, string arg1, string arg2)
		{
			return ShowCore( owner, string.Format(format, arg0, arg1, arg2), AssemblyInfo.GetTitle());
		}

        /// <summary>
        /// Uses the same fallback as ShowCore but passes the button set, so the returned
        /// DialogResult reflects the button the user pressed.
        /// </summary>
        private static DialogResult ShowWithButtons ( IWin32Window owner , string text , string caption , MessageBoxButtons buttons )
        {
            DialogResult ret;
            try
            {
                ret = MessageBox.Show ( owner , text , caption , buttons );
            }
            catch ( System.ComponentModel.Win32Exception )
            {
                ret = MessageBox.Show ( text , caption , buttons );
            }
            catch ( System.InvalidOperationException )
            {
                ret = MessageBox.Show ( text , caption , buttons );
            }
            return ret;
        }

		public static DialogResult Show (IWin32Window owner, string format, string arg0, MessageBoxButtons buttons)
		{
			return ShowWithButtons(owner, string.Format(format, arg0), AssemblyInfo.GetTitle(), buttons);
		}

		public static DialogResult Show ( IWin32Window owner, string format, string arg0, string arg1, MessageBoxButtons buttons)
		{
			return ShowWithButtons(owner, string.Format( format, arg0, arg1), AssemblyInfo.GetTitle(), buttons);
		}
	}
}
