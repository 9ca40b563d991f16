using System;

namespace ZalriLio.SqlPrompt.Metadata.Commands
{
	/// <summary>
	/// Flags can combine, for example Visible | Enabled = 0x03.
	/// </summary>
	[Flags]
	public enum CommandStatus
	{
		None = 0x00,
		Visible = 0x01,
		Enabled = 0x02,
		Checked = 0x04,

		// The names the other command version uses for the same flags: Supported is shown,
		// Chosen is ticked, and a disabled or hidden command keeps only what it names.
		Supported = Visible,
		SupportedAndEnabled = Visible | Enabled,
		Chosen = Checked,
		NotChecked = None,
		Disabled = Visible,
		DisabledAndUnchecked = Visible,
		VsCommandDisabled = Visible,
		Hidden = None,
		HiddenAndDisabled = None
	}
}
