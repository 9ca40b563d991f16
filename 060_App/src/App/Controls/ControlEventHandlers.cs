/*
 * Declares five internal event-handler delegates, each pairing an object sender with its own
 * event-args type.
 */
namespace App.Controls
{
  internal delegate void SelectionEventHandler(object sender, SearchRequestedEventArgs e);

  internal delegate void ClassEventHandler(object sender, ButtonEventArgs e);

  internal delegate void ChangeEventHandler(object sender, ItemEventArgs e);

  internal delegate void ValidationEventHandler(object sender, GridTooltipEventArgs e);

  internal delegate void ErrorEventHandler2(object sender, TreeListTooltipEventArgs e);
}
