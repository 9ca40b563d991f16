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
		Checked = 0x04
	}
}
