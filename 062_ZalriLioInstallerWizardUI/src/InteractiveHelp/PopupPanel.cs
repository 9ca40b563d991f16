using System;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI.InteractiveHelp
{
	#region Enums

	/// <summary>
	/// Values match the Win32 window class style bits, so they can be passed straight through as a
	/// uint.
	/// </summary>
	[Flags, Serializable]
	public enum ClassStyles : uint
	{
		CS_VREDRAW          =   0x1,    // Redraw vertically when changed.
		CS_HREDRAW          =   0x2,    // Redraw horizontally when changed.
		CS_DBLCLKS          =   0x8,    // Send double-click messages.
		CS_OWNDC            =  0x20,    // Create a private window own (DC) for each instance.
		/// <summary>
		/// CS_OWNDC and CS_CLASSDC are alternative DC modes for a class.
		/// </summary>
		CS_CLASSDC          =  0x40,    // Share a single window own (DC) for all instances.
		CS_PARENTDC         =  0x80,    // Parent's window own selectors.
		CS_NOCLOSE          = 0x200,    // Prevent a Close command on the system menu.
		CS_SAVEBITS         = 0x800,    // Save, as a bitmap, the window area obscured by a window of this class.
		CS_BYTEALIGNCLIENT  = 0x1000,   // Align the client area horizontally on byte boundary.
		CS_BYTEALIGNWINDOW  = 0x2000,   // Align the window horizontally on a byte boundary.
		CS_GLOBALCLASS      = 0x4000,   // Identifies the window class as a global (not task-specific) window class.
	};


	#endregion

	#region Interfaces

	/// <summary>
	/// Lets a help popup receive mouse-down events passed on from another control.
	/// </summary>
	internal interface IMouseDown
	{
		void DoMouseDown( MouseEventArgs e );
	}

	#endregion
}
