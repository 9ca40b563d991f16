/*
 * Abstract base for printing a grid. It lays out the visible columns to fit the page and prints
 * header captions. It prints group rows whose height grows to fit their text. It prints cells with
 * border sides taken from the print options. Subclasses supply column widths, captions, group-row
 * text and custom cell drawing. While the all-objects control has an active find, group rows
 * instead show how many objects match or miss the find phrase.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
    public abstract class CustomGridViewPrintInfo : GridViewPrintInfo
    {
        /// <summary>
        /// Kept only for subclasses, through the GroupingStyle property. The shown layout code does
        /// not read it.
        /// </summary>
        protected int m_GroupingStyle;
        protected readonly BaseObjectGridControl m_AllObjectsControl;

        protected CustomGridViewPrintInfo(PrintInfoArgs args, int groupingStyle, BaseObjectGridControl allObjectsControl)
            : base(args)
        {
            // Rejected here because GetGroupingRowDisplayText reads the control for every group
            // row printed.
            if (allObjectsControl == null)
            {
                throw new ArgumentNullException("allObjectsControl");
            }
            m_GroupingStyle = groupingStyle;
            m_AllObjectsControl = allObjectsControl;
        }

        /// <summary>
        /// The row starts at Indent plus level times LevelIndent and runs to the end of the column
        /// layout. For example, level 2 with LevelIndent 20 and Indent 0 gives X = 40 and width
        /// fMaxRowWidth - 40. CreatePrintColumnCollection must already have set fMaxRowWidth.
        /// </summary>
        protected override void PrintGroupRow(int rowHandle, int level)
        {
            string str = GetGroupingRowDisplayText(rowHandle);
            Rectangle r = Rectangle.Empty;
            r.X = Indent + level * View.LevelIndent;
            r.Width = fMaxRowWidth - r.Left;
            r.Y = Y;
            r.Height = CurrentRowHeight;
            BrickGraphics bgraph = Graph as BrickGraphics;
            if (bgraph != null)
            {
                StringFormat sf = new StringFormat();
                bgraph.Font = Bricks["GroupRow"].Font;
                SizeF stringSize = bgraph.MeasureString(GetGroupingRowDisplayText(rowHandle), r.Width, sf);
                sf.Dispose();
                // Adds 4 units of padding, and the row only ever grows. For example, a measured
                // height of 14.6 becomes 18.6, and the (int) cast makes the row 18 high if that
                // exceeds CurrentRowHeight.
                stringSize.Height += 4;
                if (stringSize.Height > r.Height)
                    r.Height = (int)stringSize.Height;
            }

            ITextBrick brick = DrawTextBrick(Graph, str, r, true);
            brick.Style = Bricks["GroupRow"];
            brick.StringFormat = new BrickStringFormat(StringAlignment.Center, StringAlignment.Center,
                 (StringFormatFlags)0, HotkeyPrefix.Hide, StringTrimming.EllipsisCharacter);
            // Advancing by the possibly enlarged height places the next row below the taller group
            // text instead of overlapping it.
            Y += r.Height;
        }
        /// <summary>
        /// Builds the column layout. The usable page width is scaled to 96% and reduced by 1
        /// (usable 800 gives 767), and that figure is passed to the subclass's GetColumnWidth.
        /// Columns are placed left to right at the running total, and fMaxRowWidth ends as the sum
        /// of all widths. The 150 in the rectangle is always replaced by the subclass width.
        /// </summary>
        protected override void CreatePrintColumnCollection()
        {
            object o;
            o = ((IAccessible)PS).GetProperty("PageSettings");
            XtraPageSettings settings = (XtraPageSettings)o;
            int pageWidth = (int)(settings.UsablePageSize.Width * 0.96) - 1;
            fMaxRowWidth = 0;
            foreach (GridColumn gc in View.VisibleColumns)
            {
                PrintColumnInfo info = new PrintColumnInfo();
                info.Bounds = new Rectangle(fMaxRowWidth, 0, 150, headerRowHeight);
                info.Bounds.Width = GetColumnWidth(gc, pageWidth);
                info.Column = gc;
                Columns.Add(info);
                fMaxRowWidth += info.Bounds.Width;
            }
        }

        protected abstract int GetColumnWidth(GridColumn gc, int pageWidth);

        protected abstract string GetColumnCaption(GridColumn gc);

        /// <summary>
        /// Each caption comes from GetColumnCaption and is drawn at the column bounds shifted by
        /// (Indent, HeaderY). When print styles are off, every column gets its own style, built
        /// from its header appearance combined with the print header panel appearance, with a
        /// 1-unit border on all sides.
        /// </summary>
        public override void PrintHeader(IBrickGraphics graph)
        {
            if (View.OptionsPrint.PrintHeader)
            {
                Point p = new Point(Indent, HeaderY);
                Rectangle r;
                bool usePrintStyles = View.OptionsPrint.UsePrintStyles;
                SetDefaultBrickStyle(graph, Bricks["HeaderPanel"]);
                foreach (PrintColumnInfo info in Columns)
                {
                    if (!usePrintStyles)
                    {
                        AppearanceObject headerAppearance = new AppearanceObject();
                        AppearanceObject[] appearances = new AppearanceObject[] { info.Column.AppearanceHeader, AppearancePrint.HeaderPanel };
                        AppearanceHelper.Combine(headerAppearance, appearances);
                        SetDefaultBrickStyle(graph, Bricks.Create(headerAppearance, BorderSide.All, headerAppearance.BorderColor, 1));
                    }
                    r = info.Bounds;
                    r.Offset(p);
                    string text = GetColumnCaption(info.Column);
                    DrawTextBrick(graph, text, r);
                }
            }
        }

        /// <summary>
        /// The border sides are worked out here but reach only the subclass's CustomPrintRowCell.
        /// The base drawing runs only when the subclass returns false. Text is vertically centred
        /// in either case.
        /// </summary>
        protected override void PrintRowCell(int rowHandle, GridCellInfo cell, Rectangle r)
        {
            ViewViewInfo.UpdateCellAppearance(cell);
            BorderSide sides = BorderSide.None;
            if (View.OptionsPrint.PrintHorzLines)
            {
                sides |= BorderSide.Top | BorderSide.Bottom;
            }
            if (View.OptionsPrint.PrintVertLines)
            {
                sides |= BorderSide.Left | BorderSide.Right;
            }
            cell.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            if (!CustomPrintRowCell(sides, rowHandle, r, cell))
            {
                base.PrintRowCell(rowHandle, cell, r);
            }
        }

        protected abstract bool CustomPrintRowCell(BorderSide side, int rowHandle, Rectangle r, GridCellInfo cell);

        /// <summary>
        /// With a find active, the group value must be a bool (matches or not); any other value
        /// makes the cast throw. The child count picks singular or plural. For example, 3 children
        /// and false with phrase "abc" give "3 objects that do not match 'abc'". Without a find,
        /// the subclass supplies the text.
        /// </summary>
        private string GetGroupingRowDisplayText(int rowHandle)
        {
            if (m_AllObjectsControl.IsFindActive)
            {
                bool rowCount = (bool) View.GetGroupRowValue(rowHandle);
                int childRowCount = View.GetChildRowCount(rowHandle);
                const string objectCountIsMatched = "{0} object that matches '{1}'";
                const string objectCountIsntMatched = "{0} object that does not match '{1}'";
                const string objectsCountIsMatched = "{0} objects that match '{1}'";
                const string objectsCountIsntMatched = "{0} objects that do not match '{1}'";
                string format;
                if (childRowCount == 1)
                {
                    format = rowCount
                                 ? objectCountIsMatched
                                 : objectCountIsntMatched;
                }
                else
                {
                    format = rowCount
                                 ? objectsCountIsMatched
                                 : objectsCountIsntMatched;
                }
                return String.Format(format, View.GetChildRowCount(rowHandle), m_AllObjectsControl.FindPhrase);
            }
            return GetGroupingRowDisplayTextForPrinting(rowHandle);
        }

        protected int GroupingStyle
        {
            get { return m_GroupingStyle; }
            set { m_GroupingStyle = value; }
        }

        protected abstract string GetGroupingRowDisplayTextForPrinting(int rowHandle);
    }
}
