using System;
using System.Windows.Forms;

/// <summary>
/// Editor window for SQL scripts in SQL Server Management Studio database project windows
/// </summary>
class DatabaseProjectWindow : SqlEditorWindowBase
{
	private string rootCaption = ""; // the cache root window caption for this Key

	public DatabaseProjectWindow(IntPtr hwnd) : base(hwnd)
	{
	}


	internal override bool Recognize(string windowClassName, string rootWindowCaption)
	{

		// Stored before the checks so Key can use it even when recognition fails.
		this.rootCaption = rootWindowCaption;	// cache this!

		// All conditions must hold: text edit pane, option on, and a database project caption
		// naming a .sql file.
		return IsTextEditPane(windowClassName,rootWindowCaption) 
			&& AppSettings.OptionsAccess.IsDatabaseProjectEnabled()
			&& rootWindowCaption.IndexOf("- Database Project [design] -") != -1 
			&& rootWindowCaption.IndexOf(".sql ") != -1;			
	}
	public override string Key 
	{
		get
		{
			int i = this.rootCaption.IndexOf(" - Database Project");
			if (i == -1)
			{
				Log.Write("036 Couldn't find expected string in {0}", rootCaption);
				return "";
			}	
			// The key keeps the caption up to and including " - Database Project", so all scripts
			// of one project share it.
			return rootCaption.Substring(0, i + " - Database Project".Length);
		}
	}
}
