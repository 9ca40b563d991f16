/*
 * Delegate for events that pass the sender and a ComparisonEventArgs.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	internal delegate void ComparisonChangedHandler(object sender, ComparisonEventArgs args);
}

#pragma warning restore 1591
