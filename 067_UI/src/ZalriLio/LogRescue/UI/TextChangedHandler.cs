/*
 * Delegate for events that pass the sender and a TextEventArgs.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void TextChangedHandler(object sender, TextEventArgs args);
}

#pragma warning restore 1591
