/*
 * Delegate for events that pass the sender and a ViewerEventArgs.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void ViewerChangedHandler(object sender, ViewerEventArgs args);
}

#pragma warning restore 1591
