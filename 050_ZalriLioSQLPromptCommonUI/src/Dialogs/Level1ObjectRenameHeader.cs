/*
 * A three-step header for the rename dialog. The State setter marks which step is current by
 * recolouring the step labels and setting tick or red-blob images, and the ObjectType setter
 * rewrites the title for the kind of object being renamed. Both setters write straight to controls
 * that InitializeComponent creates, so they only work once the constructor has run. The one-pixel
 * panel along the bottom paints its own light grey rule.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Dialogs
{
    sealed partial class Level1ObjectRenameHeader : UserControl
    {
        public Level1ObjectRenameHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts as HeaderState.None, the enum's zero value, so a new header keeps its designer
        /// look until State is set.
        /// </summary>
        Level1ObjectRenameHeader.HeaderState _state;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Description("Sets the state of the header."),
         Category("Custom")]
        public HeaderState State
        {
            get => _state;
            set
            {
                // The value is stored before the switch, so None is kept even though no case
                // handles it; the labels and images then stay as the last handled state left them.
                _state = value;

                var tick = Images.Tick;
                var blob = Images.RedBlob;

                switch (_state)
                {
                    // Step 1 is current: its label uses normal text and carries the blob, while
                    // steps 2 and 3 are greyed with no image.
                    case HeaderState.SpecifyName:
                        lblStep1.ForeColor = SystemColors.ControlText;
                        lblStep2.ForeColor = SystemColors.GrayText;
                        lblStep3.ForeColor = SystemColors.GrayText;
                        pbStep1.Image = blob;
                        pbStep2.Image = null;
                        pbStep3.Image = null;
                        break;

                    // Step 1 is ticked and step 2 carries the blob. Step 3 is greyed and has no
                    // image.
                    case HeaderState.ReviewWarnings:
                        lblStep1.ForeColor = SystemColors.ControlText;
                        lblStep2.ForeColor = SystemColors.ControlText;
                        lblStep3.ForeColor = SystemColors.GrayText;
                        pbStep1.Image = tick;
                        pbStep2.Image = blob;
                        pbStep3.Image = null;
                        break;

                    // Steps 1 and 2 are ticked and step 3 carries the blob. All labels get normal
                    // text colour.
                    case HeaderState.ViewScript:
                        lblStep1.ForeColor = SystemColors.ControlText;
                        lblStep2.ForeColor = SystemColors.ControlText;
                        lblStep3.ForeColor = SystemColors.ControlText;
                        pbStep1.Image = tick;
                        pbStep2.Image = tick;
                        pbStep3.Image = blob;
                        break;
                }
            }
        }

        ObjectType _objectType;

        internal ObjectType ObjectType
        {
            get => _objectType;
            set
            {
                _objectType = value;
                // Kinds with no case keep the title already showing, which at first is the
                // designer text.
                lblTitle.Text = _objectType switch
                                {
                                    ObjectType.Table => "To rename the table:",
                                    ObjectType.StoredProcedure => "To rename the stored procedure:",
                                    ObjectType.View => "To rename the view:",
                                    ObjectType.Default => "To rename the default:",
                                    ObjectType.Function => "To rename the function:",
                                    ObjectType.TriggerDML => "To rename the DML trigger:",
                                    ObjectType.TriggerDDL => "To rename the DDL trigger:",
                                    _ => lblTitle.Text
                                };
            }
        }


        private void pHorizontalLine_Paint(object sender, PaintEventArgs e)
        {
            var graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Draws at y 0 inside the one-pixel panel, using the header's own width rather than
            // the panel's; at the designer width of 620 the line runs from x 10 to x 600.
            graphics.DrawLine(Pens.LightGray, 10, 0, Size.Width - 20, 0);
        }

        public enum HeaderState
        {
            None,
            SpecifyName,
            ReviewWarnings,
            ViewScript
        }
    }
}
