using ZalriLio.Shared.Controls.UI;

/// <summary>
/// The rest of Messages that the backup file chooser asks for: its images and icon (in no file).
/// </summary>
internal partial class Messages
{
	/// <summary>
	/// The UI's embedded images, the same cache as UICache.
	/// </summary>
	public static ImageCache GetImages()
	{
		return _uiCache;
	}

	/// <summary>
	/// The program's icon, the same as Icon.
	/// </summary>
	public static System.Drawing.Icon GetIcon()
	{
		return _imgIcon;
	}
}
