/*
 * A user control that shows a data source as an optional title above an icon and two summary
 * lines, and can paint an arrow-shaped polygon behind them. Update fills the icon and both summary
 * lines from a comparison source. ContentAlignment switches the icon dock, text alignment and
 * margins between two mirrored layouts. ArrowDirection only stores the value and repaints, and the
 * Paint handler fills the background before drawing a five-point polygon whose notch depth comes
 * from the height. The constructor must call InitializeComponent before UpdateAlignment and the
 * font assignments, because those steps use the child controls it creates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Colors;
using CurrentProjectService = ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    public class DataSourceControl : UserControl
    {
        public enum NestedArrowDirection
        {
            None,
            Right,
            Left
        }

        private ContentAlignment m_ContentAlignment = ContentAlignment.MiddleLeft;
        private NestedArrowDirection m_ArrowDirection;

        private IContainer components;
        private ZalriLio.SQLToolsUI.Common.EllipseLabel m_SummaryLineOne;
        private TableLayoutPanel m_IdentifierTableLayoutPanel;
        private Label m_SummaryLineTwo;
        private PictureBox m_DataSourceImage;
        private Label m_TitleLabel;
        private ToolTip m_ToolTip;

        public Color ArrowColor { get; set; } = HoneycombColors.Blue6;


        public DataSourceControl()
        {
            // Double buffering with AllPaintingInWmPaint does all drawing in one WM_PAINT pass,
            // and ResizeRedraw repaints the whole control on resize, which the arrow needs because
            // its points depend on Width and Height.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            
            InitializeComponent();
            UpdateAlignment();
            
            m_TitleLabel.Font = UIColors.BoldFontLarge;
            // The title label is docked to the top, so its height is set to match the new font
            // instead of keeping the smaller designer height.
            m_TitleLabel.Height = m_TitleLabel.Font.Height;
            m_SummaryLineOne.Font = UIColors.BoldFontLarge;
            m_SummaryLineTwo.Font = UIColors.NormalFontLarge;
            ArrowDirection = NestedArrowDirection.None;
            // Setting an empty title goes through the setter and hides the title label until a
            // non-blank title is given.
            Title = string.Empty;
        }

        public string Title
        {
            get { return m_TitleLabel.Text; }
            set
            { 
                m_TitleLabel.Text = value;
                // Hiding a blank or whitespace title collapses the docked top row, so the icon and
                // summary lines move up.
                m_TitleLabel.Visible = !string.IsNullOrWhiteSpace(value);
            }
        }

        public string SummaryLineOne
        {
            get { return m_SummaryLineOne.Text; }
            set
            {
                // Null becomes an empty string, and the tooltip repeats the full text because the
                // label can trim it with an ellipsis.
                m_SummaryLineOne.Text = value ?? "";
                m_ToolTip.SetToolTip(m_SummaryLineOne, m_SummaryLineOne.Text);
            }
        }

        /// <summary>
        /// This property is private and hidden from the designer, so it is set only through Update.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private string SummaryLineTwo
        {
            get { return m_SummaryLineTwo.Text; }
            set
            {
                m_SummaryLineTwo.Text = value ?? "";
                m_ToolTip.SetToolTip(m_SummaryLineTwo, m_SummaryLineTwo.Text);
            }
        }

        [DefaultValue(ContentAlignment.MiddleLeft)]
        [Category("Appearance")]
        [Description("This can either be left or right aligned")]
        public ContentAlignment ContentAlignment
        {
            get { return m_ContentAlignment; }
            set
            {
                m_ContentAlignment = value;
                // Any value is accepted, and UpdateAlignment treats every value other than the
                // three left ones as the second layout.
                UpdateAlignment();
            }
        }

        public NestedArrowDirection ArrowDirection
        {
            get { return m_ArrowDirection; }
            set
            {
                m_ArrowDirection = value;
                // The arrow is drawn only in the Paint handler, so a repaint is needed to show the
                // change.
                Invalidate();
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            m_SummaryLineOne.ForeColor = ForeColor;
            m_SummaryLineTwo.ForeColor = ForeColor;
            m_TitleLabel.ForeColor = ForeColor;
            base.OnForeColorChanged(e);
        }

        /// <summary>
        /// The image is tinted with the ForeColor in effect at this call, and OnForeColorChanged
        /// does not rebuild it.
        /// </summary>
        internal void Update(CurrentProjectService.IComparisonSource comparisonSource)
        {
            m_DataSourceImage.Image = comparisonSource.GetDataSourceImage(CurrentProjectService.DataSourceImageSize.Sixteen,
                    ForeColor)
                .Scale();
            SummaryLineOne = comparisonSource.SummaryLineOne;
            SummaryLineTwo = comparisonSource.SummaryLineTwo;
        }

        private void UpdateAlignment()
        {
            // With a left alignment the icon docks to the right and the text aligns right with a
            // 20-pixel left margin; the other branch mirrors this.
            if (m_ContentAlignment == ContentAlignment.TopLeft
                || m_ContentAlignment == ContentAlignment.MiddleLeft
                || m_ContentAlignment == ContentAlignment.BottomLeft)
            {
                m_DataSourceImage.Dock = DockStyle.Right;
                m_SummaryLineOne.TextAlign = ContentAlignment.BottomRight;
                m_SummaryLineOne.Margin = new Padding(20, 0, 0, 0);
                m_SummaryLineTwo.TextAlign = ContentAlignment.TopRight;
                m_SummaryLineTwo.Margin = new Padding(20, 0, 0, 0);
                m_TitleLabel.TextAlign = ContentAlignment.TopRight;
            }
            else
            {
                m_DataSourceImage.Dock = DockStyle.Left;
                m_SummaryLineOne.TextAlign = ContentAlignment.BottomLeft;
                m_SummaryLineOne.Margin = new Padding(0, 0, 20, 0);
                m_SummaryLineTwo.TextAlign = ContentAlignment.TopLeft;
                m_SummaryLineTwo.Margin = new Padding(0, 0, 20, 0);
                m_TitleLabel.TextAlign = ContentAlignment.TopLeft;
            }
        }

        private void DataSourceControl_Paint(object sender, PaintEventArgs e)
        {
            //Draw background.
            using (var background = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(background, ClientRectangle);

            // The background is always filled, even when no arrow is drawn or the control has no
            // area.
            if (ArrowDirection == NestedArrowDirection.None)
                return;

            if (Width <= 0 || Height <= 0)
                return;

            //Draw the arrow.
            Point[] points = null;
            if (ArrowDirection == NestedArrowDirection.Right)
            {
                var point1 = new Point(0, 0);
                var point2 = new Point(0, Height);
                var point3 = new Point(Width, 0);
                var point4 = new Point(Width, Height);
                var point5 = new Point(Convert.ToInt32(ShoulderDelta()), (Height/2));
                // The points form a rectangle whose left edge has a V-shaped notch: (0,0), (W,0),
                // (W,H), (0,H), then the notch point. For Height 46 the notch point is (13, 23).
                points = new[] { point1, point3, point4, point2, point5 };
            }
            else if (ArrowDirection == NestedArrowDirection.Left)
            {
                var point1 = new Point(Width, 0);
                var point2 = new Point(Width, Height);
                var point3 = new Point(0, 0);
                var point4 = new Point(0, Height);
                var point5 = new Point(Convert.ToInt32(Width - ShoulderDelta()), (Height/2));
                // This mirrors the right arrow, putting the notch in the right edge, for example
                // at (W - 13, 23) when Height is 46.
                points = new[] { point1, point3, point4, point2, point5 };
            }

            if (points != null)
            {
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                using (var arrowBrush = new SolidBrush(ArrowColor))
                    e.Graphics.FillPolygon(arrowBrush, points);
            }
        }

        private double ShoulderDelta()
        {
            // Gives the notch depth as tan(30°) times half the height, for example 0.577 × 46 / 2
            // ≈ 13.3, which becomes 13 pixels at the call site.
            return (Math.Tan(DegreeToRadian(30)) * Height / 2);
        }

        private double DegreeToRadian(double angle)
        {
            return (Math.PI * angle / 180.0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            m_IdentifierTableLayoutPanel = new TableLayoutPanel();
            m_SummaryLineTwo = new Label();
            m_SummaryLineOne = new ZalriLio.SQLToolsUI.Common.EllipseLabel();
            m_DataSourceImage = new PictureBox();
            m_TitleLabel = new Label();
            m_ToolTip = new ToolTip(components);
            m_IdentifierTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)m_DataSourceImage).BeginInit();
            SuspendLayout();
            // 
            // m_IdentifierTableLayoutPanel
            // 
            m_IdentifierTableLayoutPanel.BackColor = Color.Transparent;
            m_IdentifierTableLayoutPanel.ColumnCount = 1;
            m_IdentifierTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            m_IdentifierTableLayoutPanel.Controls.Add(m_SummaryLineTwo, 0, 1);
            m_IdentifierTableLayoutPanel.Controls.Add(m_SummaryLineOne, 0, 0);
            m_IdentifierTableLayoutPanel.Dock = DockStyle.Fill;
            m_IdentifierTableLayoutPanel.Location = new Point(46, 13);
            m_IdentifierTableLayoutPanel.Name = "m_IdentifierTableLayoutPanel";
            m_IdentifierTableLayoutPanel.RowCount = 2;
            m_IdentifierTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            m_IdentifierTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            m_IdentifierTableLayoutPanel.Size = new Size(177, 33);
            m_IdentifierTableLayoutPanel.TabIndex = 4;
            // 
            // m_SummaryLineTwo
            // 
            m_SummaryLineTwo.AutoEllipsis = true;
            m_SummaryLineTwo.BackColor = Color.Transparent;
            m_SummaryLineTwo.Dock = DockStyle.Fill;
            m_SummaryLineTwo.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_SummaryLineTwo.Location = new Point(0, 17);
            m_SummaryLineTwo.Margin = new Padding(0, 1, 0, 0);
            m_SummaryLineTwo.Name = "m_SummaryLineTwo";
            m_SummaryLineTwo.Size = new Size(177, 16);
            m_SummaryLineTwo.TabIndex = 4;
            m_SummaryLineTwo.Text = "Schema1, Schema2";
            // 
            // m_SummaryLineOne
            // 
            m_SummaryLineOne.BackColor = Color.Transparent;
            m_SummaryLineOne.Dock = DockStyle.Fill;
            m_SummaryLineOne.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_SummaryLineOne.Location = new Point(0, 0);
            m_SummaryLineOne.Margin = new Padding(0, 0, 0, 1);
            m_SummaryLineOne.Name = "m_SummaryLineOne";
            m_SummaryLineOne.Size = new Size(177, 15);
            m_SummaryLineOne.TabIndex = 3;
            m_SummaryLineOne.Text = "Data Source";
            m_SummaryLineOne.TextAlign = ContentAlignment.MiddleLeft;
            m_SummaryLineOne.Trimming = StringTrimming.EllipsisPath;
            // 
            // m_DataSourceImage
            // 
            m_DataSourceImage.BackColor = Color.Transparent;
            m_DataSourceImage.Dock = DockStyle.Left;
            m_DataSourceImage.Location = new Point(0, 13);
            m_DataSourceImage.Name = "m_DataSourceImage";
            m_DataSourceImage.SizeMode = PictureBoxSizeMode.AutoSize;
            m_DataSourceImage.TabIndex = 0;
            m_DataSourceImage.TabStop = false;
            // 
            // m_TitleLabel
            // 
            m_TitleLabel.BackColor = Color.Transparent;
            m_TitleLabel.Dock = DockStyle.Top;
            m_TitleLabel.Location = new Point(0, 0);
            m_TitleLabel.Name = "m_TitleLabel";
            m_TitleLabel.Size = new Size(223, 13);
            m_TitleLabel.TabIndex = 5;
            m_TitleLabel.Text = "Title";
            // 
            // DataSourceControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImageLayout = ImageLayout.Stretch;
            Controls.Add(m_IdentifierTableLayoutPanel);
            Controls.Add(m_DataSourceImage);
            Controls.Add(m_TitleLabel);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "DataSourceControl";
            Size = new Size(223, 46);
            Paint += DataSourceControl_Paint;
            m_IdentifierTableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)m_DataSourceImage).EndInit();
            ResumeLayout(false);
        }
    }
}
