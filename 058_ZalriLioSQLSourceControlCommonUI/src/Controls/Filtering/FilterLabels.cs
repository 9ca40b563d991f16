using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    /// <summary>
    /// The label naming a filter rule's object type in its panel (written from the callers, which use
    /// only a label's own members).
    /// </summary>
    sealed class FilterTypeLabel : Label
    {
    }

    /// <summary>
    /// The label holding a filter rule's readable text in its panel (written from the callers).
    /// </summary>
    sealed class FilterContentsLabel : Label
    {
    }
}
