using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Controls {
    internal class HeaderControl : UserControl {
		private readonly Container components;
		private HeaderToolbarContainer headerToolbarContainer;
		private Label label;

        public HeaderControl()
        {
            this.InitializeComponent();
            if (!base.DesignMode)
            {
                this.label.Text = string.Empty;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HeaderToolbarContainer ToolbarContainer
        {
            get
            {
                return this.headerToolbarContainer;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Label
        {
            get
            {
                return this.label.Text;
            }
            set
            {
                this.label.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.headerToolbarContainer = new HeaderToolbarContainer();
            this.label = new Label();
            base.SuspendLayout();
            this.headerToolbarContainer.BackColor = SystemColors.Control;
            this.headerToolbarContainer.Dock = DockStyle.Fill;
            this.headerToolbarContainer.Location = new Point(0, 0);
            this.headerToolbarContainer.Name = "headerToolbarContainer";
            this.headerToolbarContainer.Size = new Size(656, 128);
            this.headerToolbarContainer.TabIndex = 0;
            this.label.BackColor = SystemColors.Control;
            this.label.Dock = DockStyle.Left;
            this.label.Font = new Font("Arial", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label.ForeColor = SystemColors.ControlText;
            this.label.Location = new Point(0, 0);
            this.label.Name = "label";
            this.label.Size = new Size(0, 128);
            this.label.TabIndex = 0;
            this.label.Text = "Project: Unsaved";
            this.label.TextAlign = ContentAlignment.MiddleLeft;
            base.Controls.Add(this.label);
            base.Controls.Add(this.headerToolbarContainer);
            base.Name = "HeaderControl";
            base.Size = new Size(656, 128);
            base.Paint += this.HeaderControl_Paint;
            base.ResumeLayout(false);
        }

        private void HeaderControl_Paint(object sender, PaintEventArgs e)
        {
        }
    }
}
