/*
 * Renders one Warning as a white panel: a bold title row over a description row in a single-column
 * table. When the warning has actions, the panel adds a third auto-sized row with a flow panel of
 * buttons or link labels. Each action control starts enabled per its IsAvailable check and
 * disables itself after its Action runs. InitializeComponent builds the fixed two-row layout
 * before the constructor fills in the text and adds the action row.
 */
namespace ZalriLio.SqlServer.SharedGUI.WarningsBar
{
    public class WarningPanel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel m_WarningLayout;
        private System.Windows.Forms.Panel m_WarningTitlePanel;
        private System.Windows.Forms.Label m_WarningTitle;
        private System.Windows.Forms.Label m_WarningDescription;
        private System.Collections.Generic.List<System.Windows.Forms.ToolTip> m_ToolTips = new System.Collections.Generic.List<System.Windows.Forms.ToolTip>();

        public WarningPanel(Warning warning)
        {
            this.InitializeComponent();
            this.m_WarningTitle.Text = warning.Title;
            this.m_WarningDescription.Text = warning.Description;
            // A null or empty action list leaves the panel at its two designer rows.
            if (!(warning.WarningActions == null) && warning.WarningActions.Count > 0)
            {
                System.Windows.Forms.FlowLayoutPanel flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
                flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
                flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
                flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                flowLayoutPanel.AutoSize = true;
                foreach (WarningAction actionStruct in warning.WarningActions)
                {
                    System.Windows.Forms.Control control;
                    // Any CtrlType other than BUTTON, LINK included, produces a LinkLabel.
                    if (actionStruct.CtrlType == WarningAction.ControlType.BUTTON)
                    {
                        control = new System.Windows.Forms.Button();
                        control.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                    }
                    else
                    {
                        control = new System.Windows.Forms.LinkLabel();
                        control.BackColor = System.Drawing.Color.White;
                        ((System.Windows.Forms.LinkLabel)control).TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    }
                    // foreach gives each iteration its own actionStruct, so every control invokes
                    // its own action; the control is disabled only after Action returns, so an
                    // exception leaves it enabled.
                    control.Click += new System.EventHandler((object o, System.EventArgs y) =>
                    {
                        actionStruct.Action.Invoke();
                        control.Enabled = false;
                    });
                    // IsAvailable is checked once, here; later changes in availability do not
                    // re-enable or disable the control, and both delegates must be non-null.
                    control.Enabled = actionStruct.IsAvailable();
                    control.AutoSize = true;
                    control.Dock = System.Windows.Forms.DockStyle.Left;
                    control.Text = actionStruct.ActionName;
                    flowLayoutPanel.Controls.Add(control);
                }
                // The flow panel's height is read before it has been laid out, so this adds its
                // current size rather than the final fitted height.
                this.Height += flowLayoutPanel.Height;
                // Row 2 is the new auto-sized row that holds the action controls beneath title and
                // description.
                this.m_WarningLayout.RowCount = 3;
                this.m_WarningLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
                this.m_WarningLayout.Controls.Add(flowLayoutPanel, 0, 2);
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
            this.m_WarningLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_WarningTitlePanel = new System.Windows.Forms.Panel();
            this.m_WarningTitle = new System.Windows.Forms.Label();
            this.m_WarningDescription = new System.Windows.Forms.Label();
            this.m_WarningLayout.SuspendLayout();
            this.m_WarningTitlePanel.SuspendLayout();
            this.SuspendLayout();
            this.m_WarningLayout.AutoSize = true;
            this.m_WarningLayout.BackColor = System.Drawing.Color.White;
            this.m_WarningLayout.ColumnCount = 1;
            this.m_WarningLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
            this.m_WarningLayout.Controls.Add(this.m_WarningTitlePanel, 0, 0);
            this.m_WarningLayout.Controls.Add(this.m_WarningDescription, 0, 1);
            this.m_WarningLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WarningLayout.Location = new System.Drawing.Point(0, 0);
            this.m_WarningLayout.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.m_WarningLayout.Name = "m_WarningLayout";
            this.m_WarningLayout.RowCount = 2;
            this.m_WarningLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_WarningLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_WarningLayout.Size = new System.Drawing.Size(641, 137);
            this.m_WarningLayout.TabIndex = 0;
            this.m_WarningTitlePanel.Controls.Add(this.m_WarningTitle);
            this.m_WarningTitlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WarningTitlePanel.Location = new System.Drawing.Point(0, 0);
            this.m_WarningTitlePanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_WarningTitlePanel.Name = "m_WarningTitlePanel";
            this.m_WarningTitlePanel.Size = new System.Drawing.Size(641, 33);
            this.m_WarningTitlePanel.TabIndex = 0;
            this.m_WarningTitle.AutoEllipsis = true;
            this.m_WarningTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WarningTitle.Font = new System.Drawing.Font("Segoe UI", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.m_WarningTitle.Location = new System.Drawing.Point(0, 0);
            this.m_WarningTitle.Margin = new System.Windows.Forms.Padding(0);
            this.m_WarningTitle.Name = "m_WarningTitle";
            this.m_WarningTitle.Size = new System.Drawing.Size(641, 33);
            this.m_WarningTitle.TabIndex = 1;
            this.m_WarningTitle.Text = "Warning Title";
            this.m_WarningTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_WarningDescription.AutoSize = true;
            this.m_WarningDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WarningDescription.Font = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_WarningDescription.Location = new System.Drawing.Point(0, 33);
            this.m_WarningDescription.Margin = new System.Windows.Forms.Padding(0);
            this.m_WarningDescription.Name = "m_WarningDescription";
            this.m_WarningDescription.Padding = new System.Windows.Forms.Padding(2, 5, 5, 5);
            this.m_WarningDescription.Size = new System.Drawing.Size(641, 104);
            this.m_WarningDescription.TabIndex = 1;
            this.m_WarningDescription.Text = "A description of the warning";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.AutoSize = true;
            base.BackColor = System.Drawing.Color.White;
            base.Controls.Add(this.m_WarningLayout);
            base.Margin = new System.Windows.Forms.Padding(0);
            base.Name = "WarningPanel";
            base.Size = new System.Drawing.Size(641, 137);
            this.m_WarningLayout.ResumeLayout(false);
            this.m_WarningLayout.PerformLayout();
            this.m_WarningTitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
