/*
 * A WinForms user control lists synchronization warnings in a one-column DevExpress grid and can
 * copy a sorted plain-text summary of them to the clipboard. Setting BoundValue makes the
 * collection the grid's data source. The view's sort, display-text and draw handlers each look up
 * the warning for a row and present its severity, title, optional database object and message. The
 * grid sort and the clipboard copy both order warnings with WarningSeverityComparer.StaticCompare,
 * so the two orders match. The handlers cast the data source to IList<IWarning> and
 * List<IWarning>, so the bound collection needs to be a List<IWarning>.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI
{
    internal class SyncReviewPage : UserControl, IBindTo<ICollection<IWarning>>
    {
        /// <summary>
        /// Longer strings are cut to this many characters and "..." is appended.
        /// </summary>
        private const int MaxTextLengthBeforeTruncation = 300;

        internal SyncReviewPage()
        {
            InitializeComponent();

            // These assignments come after InitializeComponent because it sets hard-coded English
            // text that would otherwise replace the localized strings.
            m_WarningsDesc.Text = UiStrings.DalbeBexWarningsWarningsDescriptionText;

            m_CopyWarningsBtn.Text = UiStrings.DalbeBexWarningsCopyWarningsButtonText;
            m_CopyWarningsBtn.Image = (Image)UiArtwork.Copy16x16;
        }

        /// <summary>
        /// Write-only: each assignment rebinds the grid, and the view re-sorts using the custom
        /// sort handler.
        /// </summary>
        public ICollection<IWarning> BoundValue { set => m_WarningsGrid.DataSource = value; }

        private void m_WarningsView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // The list-source index is converted to a row handle before fetching the row, because
            // GetRow expects a handle.
            var warning = (IWarning)m_WarningsView.GetRow(m_WarningsView.GetRowHandle(e.ListSourceRowIndex));
            var topLine = EngineUtils.GetNameFor(warning.WarningSeverity) + ": " + warning.Title;
            // Builds "Severity: Title", a blank line, then the message. Only the message is
            // truncated here.
            e.DisplayText = topLine + "\n\n" + TruncateText(warning.Text);
        }

        private void m_WarningsView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // To get around a bug in DevExpress that seems not be to fixed
            // even in their latest release (v13.1), we must take control of
            // how the warning items are drawn.

            var warning = (IWarning)m_WarningsView.GetRow(e.RowHandle);

            var warningSeverityImage = UiUtils.GetImageForWarningSeverity(warning.WarningSeverity);
            var topLine = EngineUtils.GetNameFor(warning.WarningSeverity) + ": " + warning.Title;

            // The severity icon sits 2 pixels in from the cell's top-left corner at its natural
            // size.
            var imgRect = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, warningSeverityImage.Width, warningSeverityImage.Height);
            e.Graphics.DrawImage(warningSeverityImage, imgRect);

            // The heading starts 2 pixels right of the icon and is as tall as the icon. It is
            // vertically centred and ends in an ellipsis if it overflows.
            var topTextRect = new Rectangle(imgRect.Right + 2, imgRect.Y, e.Bounds.Right - imgRect.Right, imgRect.Height);
            var sfTop = new StringFormat();
            sfTop.LineAlignment = StringAlignment.Center;
            sfTop.Alignment = StringAlignment.Near;
            sfTop.Trimming = StringTrimming.EllipsisCharacter;

            // The 16x16 object row lies directly under the severity icon. Its space is reserved
            // even when no object is drawn, so the message always starts at the same height.
            var objectTypeImgRect = new Rectangle(topTextRect.X, imgRect.Bottom, 16, 16);
            var objectTypeTextRect = new Rectangle(objectTypeImgRect.Right + 2, objectTypeImgRect.Y, e.Bounds.Right - (objectTypeImgRect.Right + 2), 16);

            // The bold font is used for both the heading and the object name, and the using block
            // disposes it.
            using (var boldFont = new Font(e.Appearance.Font, FontStyle.Bold))
            {
                e.Graphics.DrawString(TruncateText(topLine), boldFont, SystemBrushes.ControlText, topTextRect, sfTop);

                if (warning.HasDatabaseObject)
                {
                    var objectTypeImg = UiUtils.GetImageForPresentableObjectType(warning.DatabaseObjectType);
                    var objectTypeName = warning.DatabaseObjectName;

                    e.Graphics.DrawImage(objectTypeImg, objectTypeImgRect);
                    e.Graphics.DrawString(TruncateText(objectTypeName), boldFont, SystemBrushes.ControlText, objectTypeTextRect, sfTop);
                }
            }

            // The message fills whatever width and height of the cell remain below the object row.
            var warningTextRect = new Rectangle(topTextRect.X, objectTypeImgRect.Bottom + 2, topTextRect.Width, e.Bounds.Bottom - (objectTypeImgRect.Bottom + 2));

            // The same StringFormat is reused with top alignment so that wrapped message text
            // starts at the top of its rectangle.
            sfTop.LineAlignment = StringAlignment.Near;
            e.Graphics.DrawString(TruncateText(warning.Text), e.Appearance.Font, SystemBrushes.ControlText, warningTextRect, sfTop);
            sfTop.Dispose();

            // Marking the event handled stops the grid from drawing its own content over this
            // cell.
            e.Handled = true;
        }

        private void m_WarningsView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Only the single warnings column is custom-sorted. The row indices are list-source
            // indices into the bound data.
            if (e.Column == m_WarningsGridColumn)
            {
                var firstWarning = ((IList<IWarning>)m_WarningsGrid.DataSource)[e.ListSourceRowIndex1];
                var secondWarning = ((IList<IWarning>)m_WarningsGrid.DataSource)[e.ListSourceRowIndex2];

                e.Result = WarningSeverityComparer.StaticCompare(firstWarning, secondWarning);
                e.Handled = true;
            }
        }

        private sealed class WarningSeverityComparer : IComparer<IWarning>
        {
            public int Compare(IWarning x, IWarning y)
                => StaticCompare(x, y);

            /// <summary>
            /// Orders by severity sort index, then puts warnings with a database object before
            /// those without, then by object type sort index and fully qualified name, then by
            /// message type ID, and finally by text. Example: with equal severity, x having an
            /// object and y not gives -1, so x sorts first.
            /// </summary>
            internal static int StaticCompare(IWarning x, IWarning y)
            {
                var xWarningSeverityOrder = EngineUtils.GetSortIndexFor(x.WarningSeverity);
                var yWarningSeverityOrder = EngineUtils.GetSortIndexFor(y.WarningSeverity);

                var result = xWarningSeverityOrder.CompareTo(yWarningSeverityOrder);
                if (result != 0) return result;
                
                if (!x.HasDatabaseObject && y.HasDatabaseObject)
                    return 1;
                if (x.HasDatabaseObject && !y.HasDatabaseObject)
                    return -1;
                if (x.HasDatabaseObject && y.HasDatabaseObject)
                {
                    var xTypeIndex = EngineUtils.GetSortIndexFor(x.DatabaseObjectType);
                    var yTypeIndex = EngineUtils.GetSortIndexFor(y.DatabaseObjectType);
                    result = xTypeIndex.CompareTo(yTypeIndex);
                    if (result != 0) return result;

                    result = x.DatabaseObjectFullyQualifiedName.CompareTo(y.DatabaseObjectFullyQualifiedName);
                    if (result != 0) return result;
                }

                result = x.MessageTypeID.CompareTo(y.MessageTypeID);
                if (result != 0) return result;

                return x.Text.CompareTo(y.Text);
            }
        }

        private void m_CopyWarningsBtn_Click(object sender, EventArgs e)
        {
            // Sort the warnings.
            var warnings = ((List<IWarning>)m_WarningsGrid.DataSource).ToArray();
            Array.Sort(warnings, new WarningSeverityComparer());

            // Copy a summary to the clipboard.
            var summary = new StringBuilder();
            // Each warning becomes a block of CRLF-terminated lines: Severity, Object (only when
            // present), Title and Message, followed by a dashed separator.
            foreach (var warning in warnings)
            {
                summary.Append("Severity: ");
                summary.Append(EngineUtils.GetNameFor(warning.WarningSeverity));
                summary.Append("\r\n");

                if (warning.HasDatabaseObject)
                {
                    summary.Append("Object: ");
                    summary.Append(warning.DatabaseObjectName);
                    summary.Append("\r\n");
                }
                
                summary.Append("Title: ");
                summary.Append(warning.Title);
                summary.Append("\r\n");

                summary.Append("Message: ");
                summary.Append(warning.Text);
                summary.Append("\r\n");
                
                summary.Append("----------------------------------------------------\r\n");
            }

            UiUtils.CopyToClipboard(summary.ToString());
        }

        private static string TruncateText(string text)
        {
            // Example: a 350-character string becomes its first 300 characters plus "...", which
            // is 303 characters in total.
            if (text.Length <= MaxTextLengthBeforeTruncation)
                return text;

            // Truncate the text and add some ellipses.
            return text.Substring(0, MaxTextLengthBeforeTruncation) + "...";
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not during finalization.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.m_WarningsTopBorder = new System.Windows.Forms.Panel();
            this.m_WarningsGrid = new DevExpress.XtraGrid.GridControl();
            this.m_WarningsView = new ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI.SafeGridView();
            this.m_WarningsGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_WarningsTopPanel = new System.Windows.Forms.Panel();
            this.m_WarningsDesc = new System.Windows.Forms.Label();
            this.m_CopyWarningsBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_WarningsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_WarningsView)).BeginInit();
            this.m_WarningsTopPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_WarningsTopBorder
            // 
            this.m_WarningsTopBorder.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.m_WarningsTopBorder.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_WarningsTopBorder.Location = new System.Drawing.Point(0, 36);
            this.m_WarningsTopBorder.Name = "m_WarningsTopBorder";
            this.m_WarningsTopBorder.Size = new System.Drawing.Size(850, 1);
            this.m_WarningsTopBorder.TabIndex = 0;
            // 
            // m_WarningsGrid
            // 
            this.m_WarningsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // m_WarningsGrid.EmbeddedNavigator
            // 
            this.m_WarningsGrid.EmbeddedNavigator.Name = "";
            this.m_WarningsGrid.Font = new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_WarningsGrid.Location = new System.Drawing.Point(0, 36);
            this.m_WarningsGrid.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.m_WarningsGrid.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_WarningsGrid.LookAndFeel.UseWindowsXPTheme = true;
            this.m_WarningsGrid.MainView = this.m_WarningsView;
            this.m_WarningsGrid.Name = "m_WarningsGrid";
            this.m_WarningsGrid.Size = new System.Drawing.Size(850, 285);
            this.m_WarningsGrid.TabIndex = 1;
            this.m_WarningsGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_WarningsView});
            // 
            // m_WarningsView
            // 
            this.m_WarningsView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.m_WarningsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.m_WarningsGridColumn});
            this.m_WarningsView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.m_WarningsView.GridControl = this.m_WarningsGrid;
            this.m_WarningsView.Name = "m_WarningsView";
            this.m_WarningsView.OptionsBehavior.Editable = false;
            this.m_WarningsView.OptionsCustomization.AllowFilter = false;
            this.m_WarningsView.OptionsHint.ShowColumnHeaderHints = false;
            this.m_WarningsView.OptionsNavigation.UseTabKey = false;
            this.m_WarningsView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_WarningsView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.m_WarningsView.OptionsView.RowAutoHeight = true;
            this.m_WarningsView.OptionsView.ShowColumnHeaders = false;
            this.m_WarningsView.OptionsView.ShowGroupPanel = false;
            this.m_WarningsView.OptionsView.ShowIndicator = false;
            this.m_WarningsView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.m_WarningsView.RowHeight = 65;
            this.m_WarningsView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.m_WarningsGridColumn, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.m_WarningsView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.m_WarningsView_CustomDrawCell);
            this.m_WarningsView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.m_WarningsView_CustomColumnSort);
            this.m_WarningsView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.m_WarningsView_CustomColumnDisplayText);
            // 
            // m_WarningsGridColumn
            // 
            this.m_WarningsGridColumn.Caption = "Warning";
            this.m_WarningsGridColumn.FieldName = "Text";
            this.m_WarningsGridColumn.Name = "m_WarningsGridColumn";
            this.m_WarningsGridColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.m_WarningsGridColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.m_WarningsGridColumn.Visible = true;
            this.m_WarningsGridColumn.VisibleIndex = 0;
            // 
            // m_WarningsTopPanel
            // 
            this.m_WarningsTopPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_WarningsTopPanel.Controls.Add(this.m_WarningsDesc);
            this.m_WarningsTopPanel.Controls.Add(this.m_CopyWarningsBtn);
            this.m_WarningsTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_WarningsTopPanel.Location = new System.Drawing.Point(0, 0);
            this.m_WarningsTopPanel.Name = "m_WarningsTopPanel";
            this.m_WarningsTopPanel.Size = new System.Drawing.Size(850, 36);
            this.m_WarningsTopPanel.TabIndex = 2;
            // 
            // m_WarningsDesc
            // 
            this.m_WarningsDesc.AutoSize = true;
            this.m_WarningsDesc.Location = new System.Drawing.Point(8, 11);
            this.m_WarningsDesc.Name = "m_WarningsDesc";
            this.m_WarningsDesc.Size = new System.Drawing.Size(226, 13);
            this.m_WarningsDesc.TabIndex = 0;
            this.m_WarningsDesc.Text = "The warnings that apply to the synchronization";
            // 
            // m_CopyWarningsBtn
            // 
            this.m_CopyWarningsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CopyWarningsBtn.Location = new System.Drawing.Point(651, 6);
            this.m_CopyWarningsBtn.Name = "m_CopyWarningsBtn";
            this.m_CopyWarningsBtn.Size = new System.Drawing.Size(193, 23);
            this.m_CopyWarningsBtn.TabIndex = 1;
            this.m_CopyWarningsBtn.Text = "C&opy Warnings to Clipboard";
            this.m_CopyWarningsBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CopyWarningsBtn.UseVisualStyleBackColor = true;
            this.m_CopyWarningsBtn.Click += new System.EventHandler(this.m_CopyWarningsBtn_Click);
            // 
            // SyncReviewPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_WarningsTopBorder);
            this.Controls.Add(this.m_WarningsGrid);
            this.Controls.Add(this.m_WarningsTopPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SyncReviewPage";
            this.Size = new System.Drawing.Size(850, 321);
            ((System.ComponentModel.ISupportInitialize)(this.m_WarningsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_WarningsView)).EndInit();
            this.m_WarningsTopPanel.ResumeLayout(false);
            this.m_WarningsTopPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private IContainer components;
        private System.Windows.Forms.Panel m_WarningsTopPanel;
        private System.Windows.Forms.Button m_CopyWarningsBtn;
        private Panel m_WarningsTopBorder;
        private GridControl m_WarningsGrid;
        /// <summary>
        /// This is the grid's only column. Its sort mode is Custom, so ordering comes from
        /// m_WarningsView_CustomColumnSort.
        /// </summary>
        private GridColumn m_WarningsGridColumn;
        private Label m_WarningsDesc;
        private SafeGridView m_WarningsView;
    }
}
