using System.ComponentModel;
using System.Drawing;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp
{
    /// <summary>
    /// The options pages' name for the shared controls' help anchor (069): the "?" that opens a
    /// help bubble for its ResourceName. The pages' designers also set FileName (the same topic
    /// name, kept as set) and HelpFormSize (the bubble's size; 0,0 keeps the default).
    /// </summary>
    public class InteractiveHelpAnchor : ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor
    {
        [DefaultValue(null)]
        public string FileName { get; set; }

        public Size HelpFormSize
        {
            get { return FormSize; }
            set
            {
                // The designers' 0,0 keeps the anchor's default size.
                if (!value.IsEmpty)
                    FormSize = value;
            }
        }
    }
}
