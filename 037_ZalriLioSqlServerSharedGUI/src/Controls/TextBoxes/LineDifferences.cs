/*
 * Shows two lines one above the other, each beside an image: the left and right text of the caret
 * line in two larger collapsible text boxes. Setting those boxes hooks their caret and scroll-bar
 * events. Each event hides the small box's caret, repaints it, and re-checks whether the left
 * caret line has differences, recolouring both boxes only when that state flips. The colours
 * depend on the current project's synchronization direction. Layout is recomputed on resize and on
 * font-size changes, splitting the height into a top half and a bottom half.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Shared.Controls.TextBoxControls;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using Ninject;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    /// <summary>
    /// A user control to display two lines of text with the differences between them.
    /// </summary>
    partial class LineDifferences : UserControl
    {
        public LineDifferences()
        {
            // Injection runs before the child controls are built, so CurrentProjectService is in
            // place before any event handler can call ChangeBackColor.
            ObjectFactory.Inject(this);
            InitializeComponent();

            m_RightTextBox.MinimumWidth = Int16.MaxValue;
            m_LeftTextBox.MinimumWidth = Int16.MaxValue;
        }

        /// <summary>
        /// Filled by ObjectFactory.Inject in the constructor. ChangeBackColor reads its
        /// SynchronizationDirection on every caret or scroll-bar event.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ICurrentProjectService CurrentProjectService { get; set; }

        /// <summary>
        /// Write-only. It hands the same state to both boxes, and each box subscribes to its
        /// line-number toggle again on every assignment.
        /// </summary>
        public IObjectDiffState ObjectDiffState
        {
            set
            {
                m_LeftTextBox.ObjectDiffState = value;
                m_RightTextBox.ObjectDiffState = value;
            }
        }

        internal TextComparison TextComparison { get; set; }

        public Image LeftImage
        {
            get => m_LeftDatabaseImage.Image;
            set => m_LeftDatabaseImage.Image = value;
        }

        public Image RightImage
        {
            get => m_RightDatabaseImage.Image;
            set => m_RightDatabaseImage.Image = value;
        }

        /// <summary>
        /// A null value is ignored and the previous box stays in place. A non-null box is passed to
        /// the bottom text box, and its caret and scroll-bar events are hooked so the shown line
        /// follows it.
        /// </summary>
        public CollapsibleTextBox RightCollapsibleTextBox
        {
            get => m_RightTextBox.CollapsibleTextBox;
            set
            {
                if (value == null)
                    return;

                m_RightTextBox.CollapsibleTextBox = value;

                value.CaretPositionChanged += m_RightTextBox_CaretPositionChanged;
                value.SetupScrollBars += m_RightTextBox_SetupScrollBars;

            }
        }

        /// <summary>
        /// Same wiring as RightCollapsibleTextBox, but for the top text box.
        /// </summary>
        public CollapsibleTextBox LeftCollapsibleTextBox
        {
            get => m_LeftTextBox.CollapsibleTextBox;
            set
            {
                if (value == null)
                    return;

                m_LeftTextBox.CollapsibleTextBox = value;

                value.CaretPositionChanged += m_LeftTextBox_CaretPositionChanged;
                value.SetupScrollBars += m_LeftTextBox_SetupScrollBars;
            }
        }

        /// <summary>
        /// Gives both boxes a new font in their current family at the given size, then relays out,
        /// because LineHeight changes with the font and sets the vertical centring.
        /// </summary>
        public float FontSize
        {
            get => m_FontSize;
            set
            {
                m_FontSize = value;
                m_RightTextBox.Font = new Font(m_RightTextBox.Font.FontFamily, value);
                m_LeftTextBox.Font = new Font(m_LeftTextBox.Font.FontFamily, value);
                LayoutForm();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutForm();
        }

        private void m_RightTextBox_SetupScrollBars(object sender, SetupScrollBarsEventArgs e)
        {
            m_RightTextBox.Invalidate();
            ChangeBackColor();
        }

        /// <summary>
        /// A caret move in the large box changes which line is shown. The small box therefore drops
        /// its caret, repaints with the new line's text, and the colours are re-checked.
        /// </summary>
        private void m_RightTextBox_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
        {
            m_RightTextBox.RemoveCaret();
            m_RightTextBox.Invalidate();
            ChangeBackColor();
        }

        private void m_LeftTextBox_SetupScrollBars(object sender, SetupScrollBarsEventArgs e)
        {
            m_LeftTextBox.Invalidate();
            ChangeBackColor();
        }

        private void m_LeftTextBox_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
        {
            m_LeftTextBox.RemoveCaret();
            m_LeftTextBox.Invalidate();
            ChangeBackColor();
        }

        /// <summary>
        /// Example for the designer size 494 x 59: halfHeight = 29, width = 494 - (59 + 10) = 425,
        /// and topTextBoxTop = imageLeft = 14. Each picture box is shifted left of x = 14 by half
        /// its image width. Each text box is centred on its half by subtracting half the line
        /// height, and both start one pixel right of the lower image. Both images must be set,
        /// since their widths are read here.
        /// </summary>
        private void LayoutForm()
        {
            // The two text boxes filling up the right hand side of the user control.
            var halfHeight = ClientRectangle.Height/2;
            var width = ClientRectangle.Width - (ClientRectangle.Height + 10);

            var topTextBoxTop = ClientRectangle.Height/4;
            var imageLeft = ClientRectangle.Height/4;
            var bottomTextBoxTop = imageLeft + ClientRectangle.Height/2;

            m_LeftDatabaseImage.Height = halfHeight;
            m_LeftDatabaseImage.Left = imageLeft - m_LeftDatabaseImage.Image.Width/2;

            m_RightDatabaseImage.Height = halfHeight;
            m_RightDatabaseImage.Top = halfHeight;
            m_RightDatabaseImage.Left = imageLeft - m_RightDatabaseImage.Image.Width/2;

            m_LeftTextBox.Height = halfHeight;
            m_LeftTextBox.Width = width;
            m_LeftTextBox.Top = topTextBoxTop - m_LeftTextBox.LineHeight/2;
            m_LeftTextBox.Left = m_RightDatabaseImage.Right + 1;

            m_RightTextBox.Top = halfHeight + topTextBoxTop - m_RightTextBox.LineHeight/2;
            m_RightTextBox.Height = halfHeight;
            m_RightTextBox.Width = width;
            m_RightTextBox.Left = m_RightDatabaseImage.Right + 1;
        }

        /// <summary>
        /// Only the left box's caret line decides the colouring. m_LinesAreDifferent caches the
        /// last result, so colours are set only when it changes, and because it starts false, a
        /// first call on an equal line changes nothing. For a differing line in left-to-right mode,
        /// the top box gets the source colour and the bottom box the target colour; otherwise they
        /// are swapped. Equal lines return to the window colour with Gray4 numbering.
        /// </summary>
        private void ChangeBackColor()
        {
            var direction = CurrentProjectService.SynchronizationDirection;
            var leftLineHasDifferences = m_LeftTextBox.CollapsibleTextBox.LineHasDifferences(m_LeftTextBox.CollapsibleTextBox.CaretLineIndex);

            if (leftLineHasDifferences != m_LinesAreDifferent)
            {
                m_LinesAreDifferent = leftLineHasDifferences;

                if (m_LinesAreDifferent)
                {
                    m_LeftTextBox.BackColor = direction == SynchronizationDirection.LeftToRight
                                                  ? UIColors.SourceDifferenceLineBackgroundColor
                                                  : UIColors.TargetDifferenceLineBackgroundColor;
                    m_RightTextBox.BackColor = direction == SynchronizationDirection.LeftToRight
                                                  ? UIColors.TargetDifferenceLineBackgroundColor
                                                  : UIColors.SourceDifferenceLineBackgroundColor;

                    m_LeftTextBox.LineNumberColor = HoneycombColors.Gray5;
                    m_RightTextBox.LineNumberColor = HoneycombColors.Gray5;
                }
                else
                {
                    m_LeftTextBox.BackColor = SystemColors.Window;
                    m_RightTextBox.BackColor = SystemColors.Window;

                    m_LeftTextBox.LineNumberColor = HoneycombColors.Gray4;
                    m_RightTextBox.LineNumberColor = HoneycombColors.Gray4;
                }
            }
        }

        private bool m_LinesAreDifferent;
        /// <summary>
        /// Matches the 9.75-point font the designer assigns to both text boxes.
        /// </summary>
        private float m_FontSize = 9.75f;
    }
}
