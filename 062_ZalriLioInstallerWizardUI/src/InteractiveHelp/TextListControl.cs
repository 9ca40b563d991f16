/*
 * Lays out a two-column list where each entry has a bullet label in the narrow left column and its
 * content in the right, adding rows as entries are added. Mouse-down events on the panel or on any
 * entry are converted into ancestor coordinates and passed to the nearest ancestor that implements
 * IMouseDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI.InteractiveHelp
{
    public class TextListControl : TableLayoutPanel, IMouseDown
    {
        public const string Bullet = "•";
        private string m_BulletPoint;


        public TextListControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// A null value collapses the bullet column to zero width, and any other value gives it 20
        /// pixels. Only bullets created after the change show the new text.
        /// </summary>
        public string BulletPoint
        {
            get { return m_BulletPoint; }
            set
            {
                m_BulletPoint = value;
                if (m_BulletPoint == null)
                {
                    ColumnStyles[0].Width = 0f;
                }
                else
                {
                    ColumnStyles[0].Width = 20f;
                }
            }
        }


        private Label MakeBulletLabel()
        {
            return new Label()
                {
                    Text = BulletPoint != null ? BulletPoint : string.Empty,
                    TextAlign = ContentAlignment.TopRight,
                    AutoSize = true,
                    Dock = DockStyle.Top
                };
        }

        public void AddText(string text)
        {
            if (text == null) { throw new ArgumentNullException("text"); }

            var label = new Label();
            label.Text = text;
            label.TextAlign = ContentAlignment.TopLeft;
            label.AutoSize = true;
            // The 5-pixel bottom margin separates consecutive text entries.
            label.Margin = new Padding(1, 0, 1, 5);

            AddControl(label);
        }


        public void AddControl(Control control)
        {
            if (control == null) { throw new ArgumentNullException("control"); }

            // The bullet is added first so that it takes the left cell and the content takes the
            // right cell of the same row.
            Label bulletLabel = MakeBulletLabel();
            this.Controls.Add(bulletLabel);
            bulletLabel.MouseDown += new MouseEventHandler(Control_MouseDown);

            control.Dock = DockStyle.Fill;
            this.Controls.Add(control);
            control.MouseDown += new MouseEventHandler(Control_MouseDown);
        }


        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control == null) { return; }

            // Shifts the point by the child's position, so (4, 2) in a child at Left 20, Top 30
            // becomes (24, 32) in this panel's coordinates.
            DoMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta));
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            DoMouseDown(e);
        }


        public void DoMouseDown(MouseEventArgs e)
        {
            // Each step adds the current control's offset, so the point that reaches the handling
            // ancestor is in that ancestor's client coordinates. If no ancestor handles it, the
            // event is dropped.
            Point pt = new Point(e.X + Left, e.Y + Top);

            Control parent = Parent;
            while (parent != null)
            {
                IMouseDown mouseDown = parent as IMouseDown;
                if (mouseDown != null)
                {
                    mouseDown.DoMouseDown(new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
                    break;
                }

                pt = new Point(pt.X + parent.Left, pt.Y + parent.Top);
                parent = parent.Parent;
            }
        }


        private void InitializeComponent()
        {
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ColumnCount = 2;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "Table";
            this.RowCount = 1;
            this.RowStyles.Add(new RowStyle());
            this.Size = new System.Drawing.Size(0, 0);
        }
    }
}
