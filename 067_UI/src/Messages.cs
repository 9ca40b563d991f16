using System;
using System.Resources;
using System.Reflection;
using System.Drawing;
using ZalriLio.Shared.Controls.UI;

/// <summary>
/// Global values for this assembly.
/// </summary>
internal partial class Messages
{
	/// <summary>
	/// Runs once, on first use of any member. If a resource or the logo image fails to load here,
	/// every later use of Messages throws TypeInitializationException.
	/// </summary>
	static Messages()
	{
		// Resource strings for the user interface
		_rm = new ResourceManager( "ZalriLio.LogRescue.UI.InternationalisedResources", Assembly.GetAssembly( typeof( Messages ) ) );

		// Cache our UI elements
		_uiCache = ImageCache.GetImageCache( Assembly.GetAssembly( typeof( Messages ) ) );

		// Convert a bitmap into an icon
		_imgIcon = Icon.FromHandle( new Bitmap( _uiCache[ "ZalriLio.LogRescue.UI.images.logo16.png" ] ).GetHicon() );
	}

	private Messages()
	{
	}

	/// <summary>
	/// Returns a resource string value.
	/// </summary>
	/// <param name="id">Resource string ID.</param>
	/// <returns>Resource string value.</returns>
	public static string GetResourceString( string id )
	{
		// ResourceManager returns null for an id with no entry, so a missing key gives a null
		// string, not an exception.
		return _rm.GetString( id );
	}
	
	/// <summary>
	/// ImageCache containing user interface elements for this assembly.
	/// </summary>
	public static ImageCache UICache { get { return _uiCache; } }
	
	/// <summary>
	/// Icon to use for this application.
	/// </summary>
	public static Icon Icon { get { return _imgIcon; } }
	
	// Resource manager
	private static readonly ResourceManager _rm;
	
	// UI wrapper
	private static readonly ImageCache _uiCache;
	
	// Icon
	private static readonly Icon _imgIcon;
}
