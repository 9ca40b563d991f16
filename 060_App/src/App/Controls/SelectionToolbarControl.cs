/*
 * Wraps a single SelectionToolbarContainer, docked to fill, and exposes it read-only, so that
 * forms can reach its buttons.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Controls
{
	internal class SelectionToolbarControl : UserControl
	{
		private SelectionToolbarContainer selectionToolbarContainer1;
		private Container components = null;

		public SelectionToolbarControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Hidden keeps the designer from writing the inner container's properties into the hosting
		/// form's code.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectionToolbarContainer ToolbarContainer
		{
			get
			{
				return this.selectionToolbarContainer1;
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
            this.selectionToolbarContainer1 = new App.Controls.SelectionToolbarContainer();
            this.SuspendLayout();
            // 
            // selectionToolbarContainer1
            // 
            this.selectionToolbarContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.selectionToolbarContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectionToolbarContainer1.Location = new System.Drawing.Point(0, 0);
            this.selectionToolbarContainer1.Name = "selectionToolbarContainer1";
            this.selectionToolbarContainer1.Size = new System.Drawing.Size(408, 80);
            this.selectionToolbarContainer1.TabIndex = 0;
            // 
            // SelectionToolbarControl
            // 
            this.Controls.Add(this.selectionToolbarContainer1);
            this.Name = "SelectionToolbarControl";
            this.Size = new System.Drawing.Size(408, 80);
            this.ResumeLayout(false);

        }
    }
}
