/*
 * Delegate for events that pass a source object and a SourceEventArgs.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void SourceChangedHandler(object source, SourceEventArgs args);
}

#pragma warning restore 1591
