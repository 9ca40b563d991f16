using System.ComponentModel;
using System.Windows.Forms;

namespace DependencyTracker.Core;

[Designer(typeof(MultiPanePageDesigner))]
[ToolboxItem(false)]
internal class MultiPanePage : UserControl
{
	private object userData;

	public object UserData
	{
		get
		{
			return userData;
		}
		set
		{
			userData = value;
		}
	}

	/// <summary>
	/// Focuses the focusable child with the lowest TabIndex. Among equal TabIndex values the first
	/// found wins, and the page itself is focused when no child can be.
	/// </summary>
	public void FocusFirstControl()
	{
		Control control = null;
		foreach (Control control2 in Controls)
		{
			if (!control2.CanFocus || (control != null && control2.TabIndex >= control.TabIndex))
			{
				continue;
			}
			control = control2;
		}
		if (control != null)
		{
			control.Focus();
		}
		else
		{
			Focus();
		}
	}
}
