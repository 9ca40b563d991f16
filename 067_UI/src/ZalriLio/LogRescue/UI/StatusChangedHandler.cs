/*
 * Delegate for events that pass the sender and a StatusEventArgs2.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void StatusChangedHandler(object sender, StatusEventArgs2 e);
}

#pragma warning restore 1591
