using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    internal sealed partial class TableSplitHeader : UserControl
    {
        public enum HeaderState
        {
            None,
            SpecifyName,
            AssignColumns,
            ForeignKeys,
            ReviewWarnings,
            ViewScript
        }

        private HeaderState _state;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Sets the state of the header.")]
        [Category("Custom")]
        public HeaderState State
        {
            get { return _state; }
            set
            {
                _state = value;
                var grayBlob = Images.Tick;
                var redBlob = Images.RedBlob;
                switch (_state)
                {
                    case HeaderState.SpecifyName:
                        lblStep1.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep2.ForeColor = System.Drawing.SystemColors.GrayText;
                        lblStep3.ForeColor = System.Drawing.SystemColors.GrayText;
                        lblStep4.ForeColor = System.Drawing.SystemColors.GrayText;
                        lblStep5.ForeColor = System.Drawing.SystemColors.GrayText;
                        pbStep1.Image = redBlob;
                        pbStep2.Image = null;
                        pbStep3.Image = null;
                        pbStep4.Image = null;
                        pbStep5.Image = null;
                        break;
                    case HeaderState.AssignColumns:
                        lblStep1.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep2.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep3.ForeColor = System.Drawing.SystemColors.GrayText;
                        lblStep4.ForeColor = System.Drawing.SystemColors.GrayText;
                        lblStep5.ForeColor = System.Drawing.SystemColors.GrayText;
                        pbStep1.Image = grayBlob;
                        pbStep2.Image = redBlob;
                        pbStep3.Image = null;
                        pbStep4.Image = null;
                        pbStep5.Image = null;
                        pbStep5.Image = null;
                        break;
                    case HeaderState.ForeignKeys:
                        lblStep1.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep2.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep3.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep4.ForeColor = System.Drawing.SystemColors.GrayText;
                        lblStep5.ForeColor = System.Drawing.SystemColors.GrayText;
                        pbStep1.Image = grayBlob;
                        pbStep2.Image = grayBlob;
                        pbStep3.Image = redBlob;
                        pbStep4.Image = null;
                        pbStep5.Image = null;
                        pbStep5.Image = null;
                        break;
                    case HeaderState.ReviewWarnings:
                        lblStep1.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep2.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep3.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep4.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep5.ForeColor = System.Drawing.SystemColors.GrayText;
                        pbStep1.Image = grayBlob;
                        pbStep2.Image = grayBlob;
                        pbStep3.Image = grayBlob;
                        pbStep4.Image = redBlob;
                        pbStep5.Image = null;
                        break;
                    case HeaderState.ViewScript:
                        lblStep1.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep2.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep3.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep4.ForeColor = System.Drawing.SystemColors.ControlText;
                        lblStep5.ForeColor = System.Drawing.SystemColors.ControlText;
                        pbStep1.Image = grayBlob;
                        pbStep2.Image = grayBlob;
                        pbStep3.Image = grayBlob;
                        pbStep4.Image = grayBlob;
                        pbStep5.Image = redBlob;
                        break;
                }
            }
        }

        public TableSplitHeader()
        {
            InitializeComponent();
        }

        private void pHorizontalLine_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawLine(System.Drawing.Pens.LightGray, 10, 0, Size.Width - 20, 0);
        }
    }
}
