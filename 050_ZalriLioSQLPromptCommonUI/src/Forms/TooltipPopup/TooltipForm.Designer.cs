using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TooltipPopup
{
    partial class TooltipForm
    {
        private IContainer components;
        private Label _toolTipText;
        private Controls.UnfocusableRichTextBox _toolTipRichText;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _toolTipText = new Label();
            _toolTipRichText = new Controls.UnfocusableRichTextBox();
            SuspendLayout();
            // 
            // _toolTipText
            // 
            _toolTipText.AutoSize = true;
            _toolTipText.BackColor = SystemColors.Info;
            _toolTipText.Location = new Point(0, 0);
            _toolTipText.Name = "_toolTipText";
            _toolTipText.Size = new Size(131, 13);
            _toolTipText.TabIndex = 0;
            _toolTipText.Text = "Here goes the tooltip text";
            // 
            // _toolTipRichText
            // 
            _toolTipRichText.AutoSize = true;
            _toolTipRichText.BackColor = SystemColors.Info;
            _toolTipRichText.Location = new Point(2, 1);
            _toolTipRichText.Name = "_toolTipRichText";
            _toolTipRichText.Size = new Size(131, 13);
            _toolTipRichText.ScrollBars = RichTextBoxScrollBars.None;
            _toolTipRichText.TabIndex = 0;
            _toolTipRichText.BorderStyle = BorderStyle.None;
            _toolTipRichText.Text = "Here goes the tooltip text";
            _toolTipRichText.Visible = false;
            // 
            // TooltipForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Info;
            ClientSize = new Size(135, 16);
            ControlBox = false;
            Controls.Add(_toolTipText);
            Controls.Add(_toolTipRichText);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = FormBorderStyle.None;
            Name = "TooltipForm";
            StartPosition = FormStartPosition.Manual;
            Text = "";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
