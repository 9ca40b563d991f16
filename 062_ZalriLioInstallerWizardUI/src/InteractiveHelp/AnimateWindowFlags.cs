/*
 * Window animation flags as distinct single bits, so several can be OR-ed into one uint value.
 */
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI.InteractiveHelp
{
	#region Enums

	internal enum AnimateWindowFlags : uint
	{
		AW_HOR_POSITIVE  = 0x1,
		AW_HOR_NEGATIVE  = 0x2,
		AW_VER_POSITIVE  = 0x4,
		AW_VER_NEGATIVE  = 0x8,
		AW_CENTER        = 0x10,
		/// <summary>
		/// The hide, activate and effect bits sit well above the low direction and center bits.
		/// </summary>
		AW_HIDE          = 0x10000,
		AW_ACTIVATE      = 0x20000,
		AW_SLIDE         = 0x40000,
		AW_BLEND         = 0x80000,
	};

	#endregion
}
