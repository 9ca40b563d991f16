/*
 * Delegate for events that pass the sender and an ExtractSelectedEventArgs.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void ErrorHandler(object sender, ExtractSelectedEventArgs e);
}

#pragma warning restore 1591
