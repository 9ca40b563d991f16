/*
 * Carries the search text and filter captured when GraphSearchControl raises SearchRequested;
 * Filter and SelectedFilter expose the same value.
 */
namespace App.Controls;

internal class SearchRequestedEventArgs : System.EventArgs
{
	public ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType SelectedFilter;

	private readonly string text;

	public string Text => text;

	public ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType Filter => SelectedFilter;

	public SearchRequestedEventArgs(string text, ZalriLio.DependencyViewer.Engine.DependencyViewerObjectType filter)
	{
		this.text = text;
		SelectedFilter = filter;
	}
}
