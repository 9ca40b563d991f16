using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    public sealed partial class TableSplitForeignKeySelector : UserControl
    {
        static readonly System.Drawing.Image _leftArrow = Images.LeftArrow;
        static readonly System.Drawing.Image _rightArrow = Images.RightArrow;
        bool _canDoOneToN = true;

        public TableSplitForeignKeySelector()
        {
            InitializeComponent();
            SetImages();
        }

        internal string LeftTableName
        {
            get { return lblLeftTableName.Text; }
            set
            {
                lblLeftTableName.Text = value;
                SetRadioButtonText();
            }
        }

        internal string RightTableName
        {
            get { return lblRightTableName.Text; }
            set
            {
                lblRightTableName.Text = value;
                SetRadioButtonText();
            }
        }

        internal bool MToOne
        {
            get { return rbForeignKeyDirection1.Checked; }
        }

        internal bool CanDoOneToN
        {
            get { return _canDoOneToN;  }
            set
            {
                _canDoOneToN = value;
                if (_canDoOneToN)
                {
                    rbForeignKeyDirection2.Enabled = true;
                }
                else
                {
                    rbForeignKeyDirection2.Enabled = false;
                    rbForeignKeyDirection1.Checked = true;
                }
            }
        }

        private void SetRadioButtonText()
        {
            var text = rbForeignKeyDirection1.Checked
                          ? @"A foreign key will be created on {0}" +
                            " that references the primary key on {1}. " +
                            @"This is for 1:1 and m:1 relationships."
                          : @"A foreign key will be created on {1}" +
                            " that references the primary key on {0}. " +
                            @"This is for 1:1 and 1:n relationships.";

            var richTextString = string.Format(text, @"{\b " + EscapeRtf(LeftTableName) + @"}", @"{\b " + EscapeRtf(RightTableName) + @"}");
            richTextBox1.Rtf = @"{\rtf1\ansi\ansicpg1252\deff0\deflang2057{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}" + "\r\n" +
                               @"\viewkind4\uc1\pard\f0\fs17 " + richTextString + @"\par" + "\r\n" +
                               @"}" + "\r\n";
        }

        private static string EscapeRtf(string value)
        {
            if (value == null) return string.Empty;
            var sb = new System.Text.StringBuilder();
            foreach (var c in value)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c > 127) sb.Append(@"\u").Append(unchecked((int)(short)c)).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private void rbForeignKeyDirection2_CheckedChanged(object sender, EventArgs e)
        {
            SetImages();
        }

        private void SetImages()
        {
            pbDirectionArrow.Image = rbForeignKeyDirection1.Checked ? _rightArrow : _leftArrow;
        }

        private void rbForeignKeyDirection1_CheckedChanged(object sender, EventArgs e)
        {
            SetRadioButtonText();
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            var control = sender as Control;
            if (control != null)
            {
                g.DrawRectangle(System.Drawing.SystemPens.ControlDark, 0, 0, control.Width - 1, control.Height - 1);
            }
        }

        private void pbDirectionArrow_Click(object sender, EventArgs e)
        {
            if (rbForeignKeyDirection1.Checked && _canDoOneToN)
            {
                rbForeignKeyDirection2.Checked = true;
            }
            else
            {
                rbForeignKeyDirection1.Checked = true;
            }
            SetImages();
        }
    }
}
