/*
 * Recognizes an UltraEdit editing control by its class name, caption prefix and the file extension
 * in its caption, and builds a cursor point from three window-message replies.
 */
using System;
using System.Drawing;

internal class UltraEditWindow : QueryEditorWindow, IEditorWindow {
    public UltraEditWindow(IntPtr hwnd) : base(hwnd){}

	internal override bool Recognize(string windowClassName, string rootWindowCaption) {
		if (windowClassName != "EditControl" || !AppSettings.OptionsAccess.Enabled) {
			return false;
		}
		if (!rootWindowCaption.StartsWith("UltraEdit-32 - ")) {
			return false;
		}
		
		string[] exts = AppSettings.OptionsAccess.ValidExtensions;
		// The caption is lowercased, and each extension is trimmed and given a leading dot, so
		// "sql" becomes ".sql". A caption ending ".sql", ".sql]", ".sql*]" or ".sql*" then
		// matches.
		rootWindowCaption = rootWindowCaption.ToLower();
		
		foreach (string ext in exts) {
			string localExt = ext.Trim();
			if (!localExt.StartsWith(".")) {
				localExt = "." + localExt;
			}
			
			if (rootWindowCaption.EndsWith(localExt)) {
				return true;
			}
			if (rootWindowCaption.EndsWith(localExt + "]")) {
				return true;
			}
			if (rootWindowCaption.EndsWith(localExt + "*]")) {
				return true;
			}
			if (rootWindowCaption.EndsWith(localExt + "*")) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// X is the low 16 bits of the second reply minus the third reply, and Y is the first reply.
	/// </summary>
	public override Point CursorCoordinates {
		get {
			int col = SendMessage(WindowHandle, 0xc9, -1, IntPtr.Zero);
			int colLine = SendMessage(WindowHandle, 0xb0, 0, IntPtr.Zero);
			int lineOffset = colLine & 0xffff;

			int winOffset = SendMessage(WindowHandle, 0xbb, -1, IntPtr.Zero);

			int xOffset = lineOffset - winOffset;

			return new Point(xOffset, col); 
		}
	}

	public override string Key {
		get { 
			return "UltraEdit";
		}
	}
}
