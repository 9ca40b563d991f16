/*
 * Delegate for events that pass the sender and an ExtractEventArgs.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void ExtractChangedHandler(object sender, ExtractEventArgs args);
}

#pragma warning restore 1591
