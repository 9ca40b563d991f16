using System;

/// <summary>
/// The stripe under the pointer and the object its provider tagged it with.
/// </summary>
public class StripeEventArgs : EventArgs
{
	private int stripe;
	private object selectedObject;

	public StripeEventArgs(int stripe, object selectedObject)
	{
		this.stripe = stripe;
		this.selectedObject = selectedObject;
	}

	public int GetStripe()
	{
		return stripe;
	}

	public object GetSelectedObject()
	{
		return selectedObject;
	}
}

/// <summary>
/// Asks the handler for a note on the stripe under the pointer; the viewer shows the note only
/// when the handler flags it.
/// </summary>
public class StripeStateEventArgs : StripeEventArgs
{
	private string note = string.Empty;
	private bool flagged = false;

	public StripeStateEventArgs(int stripe, object selectedObject) : base(stripe, selectedObject)
	{
	}

	public void Note(string text)
	{
		note = text;
	}

	public string Note()
	{
		return note;
	}

	public void Flagged(bool value)
	{
		flagged = value;
	}

	public bool Flagged()
	{
		return flagged;
	}
}

/// <summary>
/// Message text of the tool, passed through as written.
/// </summary>
internal static class MessageFormatter
{
	internal static string Format(string text)
	{
		return text;
	}

	internal static string Localize(string text)
	{
		return text;
	}
}

/// <summary>
/// Colour helpers of the stripe map; blending is the suite's ColorUtility.Blend.
/// </summary>
internal static class ColorUtil
{
	internal static System.Drawing.Color Blend(System.Drawing.Color color1, System.Drawing.Color color2, int parts1, int parts2)
	{
		return App.Graph.ColorUtility.Blend(color1, color2, parts1, parts2);
	}

	/// <summary>
	/// The RGB complement, alpha kept.
	/// </summary>
	internal static System.Drawing.Color Invert(System.Drawing.Color color)
	{
		return System.Drawing.Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
	}
}
