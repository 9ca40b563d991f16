namespace ZalriLio.Honeycomb.Winforms.InteractiveHelp
{
    /// <summary>
    /// The Honeycomb name of the shared controls' help anchor (069): the same "?" that opens a
    /// help bubble with HelpTitle and HelpText.
    /// </summary>
    public class InteractiveHelpAnchor : ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor
    {
    }
}
