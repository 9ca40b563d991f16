using System;
using System.Drawing;

/// <summary>
/// SAP DB's SQL Studio: its rich edit query pane.
/// </summary>
internal class SAPWindowController : QueryEditorWindow
{
	public SAPWindowController(IntPtr hwnd) : base(hwnd) {}

	internal override bool Recognize(string windowClassName, string rootWindowCaption)
	{
		return windowClassName.StartsWith("RichEdit20") && rootWindowCaption.StartsWith("SQL Studio");
	}

	public override Point CursorCoordinates
	{
		get { return MSQueryAnalyzerController.EditCaret(WindowHandle); }
	}
}

/// <summary>
/// Query Analyzer's rich edit query pane (later versions; the DimensionEdit one is
/// QueryAnalyzerWindow).
/// </summary>
internal class MSQueryAnalyzerController : QueryEditorWindow
{
	public MSQueryAnalyzerController(IntPtr hwnd) : base(hwnd) {}

	internal override bool Recognize(string windowClassName, string rootWindowCaption)
	{
		return AppSettings.OptionsAccess.IsSpecialAccessFieldsAvailable && windowClassName.StartsWith("RichEdit20")
			&& rootWindowCaption.StartsWith("SQL Query Analyzer");
	}

	public override Point CursorCoordinates
	{
		get { return EditCaret(WindowHandle); }
	}

	/// <summary>
	/// The caret of an edit control as (column, line), both from 0: EM_LINEFROMCHAR of the
	/// selection, and the selection start (EM_GETSEL) less the line's first character
	/// (EM_LINEINDEX).
	/// </summary>
	internal static Point EditCaret(IntPtr hwnd)
	{
		int line = SendMessage(hwnd, 0xc9, -1, IntPtr.Zero);
		int selectionStart = SendMessage(hwnd, 0xb0, 0, IntPtr.Zero) & 0xffff;
		int lineStart = SendMessage(hwnd, 0xbb, -1, IntPtr.Zero);
		return new Point(selectionStart - lineStart, line);
	}
}

/// <summary>
/// Aqua Data Studio's query window (Java): its text is read through accessibility; the caret is
/// not given, so the position is unknown (-1, -1).
/// </summary>
internal class AquaDataStudioController : QueryEditorWindow
{
	public AquaDataStudioController(IntPtr hwnd) : base(hwnd) {}

	internal override bool Recognize(string windowClassName, string rootWindowCaption)
	{
		return windowClassName == "SunAwtCanvas" && rootWindowCaption.StartsWith("Aqua Data Studio");
	}

	public override string Lines
	{
		get { return ReadAccessibleText().Replace("\r", ""); }
	}

	public override Point CursorCoordinates
	{
		get { return new Point(-1, -1); }
	}
}

/// <summary>
/// A console running osql, isql or sqlcmd; its position is unknown (-1, -1).
/// </summary>
internal class CommandLineController : QueryEditorWindow
{
	public CommandLineController(IntPtr hwnd) : base(hwnd) {}

	internal override bool Recognize(string windowClassName, string rootWindowCaption)
	{
		string caption = rootWindowCaption.ToLower();
		return windowClassName == "ConsoleWindowClass"
			&& (caption.IndexOf("osql") != -1 || caption.IndexOf("isql") != -1 || caption.IndexOf("sqlcmd") != -1);
	}

	public override Point CursorCoordinates
	{
		get { return new Point(-1, -1); }
	}
}
