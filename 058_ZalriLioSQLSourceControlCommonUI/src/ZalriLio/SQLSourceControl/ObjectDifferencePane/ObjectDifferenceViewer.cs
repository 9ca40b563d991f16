using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.DifferencesViewer;
using ComparisonString = ZalriLio.SQL.Shared.DiffHelper.ComparisonString;

namespace ZalriLio.SQLSourceControl.ObjectDifferencePane
{
    /// <summary>
    /// Two texts side by side under their headers, one comparison row a line; rows that differ
    /// are highlighted on both sides, and a missing line shows as an empty one.
    /// </summary>
    public class ObjectDifferenceViewer : UserControl
    {
        static readonly Color DifferentRowColor = Color.FromArgb(255, 230, 200);
        readonly Panel m_HeaderPanel = new Panel { Dock = DockStyle.Top, Height = 22 };
        readonly Label m_LeftHeader = new Label { Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };
        readonly Label m_RightHeader = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        readonly SplitContainer m_Split = new SplitContainer { Dock = DockStyle.Fill };
        readonly RichTextBox m_Left = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, WordWrap = false };
        readonly RichTextBox m_Right = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, WordWrap = false };
        FontSize m_FontSize;

        public ObjectDifferenceViewer()
        {
            m_HeaderPanel.Controls.Add(m_RightHeader);
            m_HeaderPanel.Controls.Add(m_LeftHeader);
            m_Split.Panel1.Controls.Add(m_Left);
            m_Split.Panel2.Controls.Add(m_Right);
            Controls.Add(m_Split);
            Controls.Add(m_HeaderPanel);
            m_Split.SplitterMoved += (s, e) => m_LeftHeader.Width = m_Split.SplitterDistance;
        }

        public DisplayType DisplayType { get; set; }
        public string LeftFindMessage { get; set; }
        public string RightFindMessage { get; set; }
        public bool DockButtonsVisible { get; set; }
        public bool HelpPanelVisible { get; set; }
        public bool NavigationButtonsVisible { get; set; }
        public bool ShowCollapsibleRegionsMenuVisible { get; set; }
        public bool ShowCollapsibleRegions { get; set; }
        public bool ShowLineDifferences { get; set; }
        public bool ShowLineNumbers { get; set; }
        public int HeaderHeight => m_HeaderPanel.Height;

        public DockSize DockSize { get; private set; }

        public event System.EventHandler<ChangeDockSizeEventArgs> DockSizeChanged;

        /// <summary>Asks the pane's host to give the pane this share of the height.</summary>
        public void ChangeDockSize(DockSize dockSize)
        {
            DockSize = dockSize;
            DockSizeChanged?.Invoke(this, new ChangeDockSizeEventArgs(dockSize));
        }

        /// <summary>Tiny, Small and Medium give 8, 9 and 10 point text.</summary>
        public FontSize FontSize
        {
            get { return m_FontSize; }
            set
            {
                m_FontSize = value;
                m_Left.Font = m_Right.Font = new Font(FontFamily.GenericMonospace, 8 + (int)value);
            }
        }

        /// <summary>
        /// Shows the rows under the two headers (the object type, when given, heads both). The
        /// regions are only kept: this viewer draws no collapse marks.
        /// </summary>
        public void LoadDifference(string leftHeader, string rightHeader, string objectTypeName, List<ComparisonString> rows, List<ComparisonRegion> regions)
        {
            var prefix = string.IsNullOrEmpty(objectTypeName) ? string.Empty : objectTypeName + ": ";
            m_LeftHeader.Text = prefix + leftHeader;
            m_RightHeader.Text = prefix + rightHeader;
            m_LeftHeader.Width = m_Split.SplitterDistance;
            Regions = regions;
            Fill(m_Left, rows, true);
            Fill(m_Right, rows, false);
        }

        internal List<ComparisonRegion> Regions { get; private set; }

        /// <summary>Several differences share no one text: both sides and headers are emptied.</summary>
        public void MultipleDifference()
        {
            m_LeftHeader.Text = m_RightHeader.Text = string.Empty;
            Regions = null;
            m_Left.Clear();
            m_Right.Clear();
        }

        Control m_AdditionalInformationControl;

        /// <summary>A control shown across the top, above the headers (hidden until asked for).</summary>
        public Control AdditionalInformationControl
        {
            get { return m_AdditionalInformationControl; }
            set
            {
                if (m_AdditionalInformationControl != null)
                    Controls.Remove(m_AdditionalInformationControl);
                m_AdditionalInformationControl = value;
                if (value == null)
                    return;
                value.Dock = DockStyle.Top;
                value.Visible = false;
                Controls.Add(value);
            }
        }

        public bool AdditionalInformationControlVisible
        {
            get { return m_AdditionalInformationControl != null && m_AdditionalInformationControl.Visible; }
            set
            {
                if (m_AdditionalInformationControl != null)
                    m_AdditionalInformationControl.Visible = value;
            }
        }

        /// <summary>The side the user's conflict choice discards is greyed out.</summary>
        public bool LeftObscured
        {
            get { return m_Left.ForeColor == SystemColors.GrayText; }
            set { Obscure(m_Left, value); }
        }

        public bool RightObscured
        {
            get { return m_Right.ForeColor == SystemColors.GrayText; }
            set { Obscure(m_Right, value); }
        }

        static void Obscure(RichTextBox box, bool obscured)
        {
            box.ForeColor = obscured ? SystemColors.GrayText : SystemColors.WindowText;
            box.BackColor = obscured ? SystemColors.Control : SystemColors.Window;
        }

        static void Fill(RichTextBox box, List<ComparisonString> rows, bool left)
        {
            box.Clear();
            foreach (var row in rows)
            {
                box.SelectionBackColor = row.Different ? DifferentRowColor : box.BackColor;
                box.AppendText((left ? row.LeftString : row.RightString) + "\n");
            }
        }
    }
}
