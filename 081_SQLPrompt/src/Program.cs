using System;
using System.Windows.Forms;

internal static class Program
{
	/// <summary>
	/// Starts the tray program: the hidden main form with its tray icon.
	/// </summary>
	[STAThread]
	internal static void Main()
	{
		Application.EnableVisualStyles();
		TrayMainForm.Instance = new TrayMainForm();
		Application.Run(TrayMainForm.Instance);
	}
}
