/*
 * Shows a parsed SQL script as a tree of summary entries in a resizable dialog, and highlights the
 * matching span in a linked editor window when the user picks an entry. RefreshNodes gets the
 * parse results, the nodes and a selection offset from the supplied delegate, and fills the tree
 * through the recursive Populate. The owner-drawn DrawNode handler then paints each entry as an
 * icon, a coloured prefix and a description. Selecting a node turns its element's tree offsets,
 * shifted by the stored offset, into an editor marker, and closing the form removes those markers.
 * Each handler that touches the editor first checks whether the editor window has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata.Engine.Progress;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    /// <summary>
    /// Dialog tied to one editor window for its whole life, since the editor and the node source
    /// are fixed at construction.
    /// </summary>
    public class ScriptSummary : Form
    {
        private readonly Editor.IEditorWindow _linkedEditor;
        /// <summary>
        /// Supplies a fresh parse on each refresh: a result flag set, the top-level summary nodes,
        /// and the editor index that element offsets are relative to.
        /// </summary>
        private readonly Func<(RunResults runResults, IEnumerable<ScriptSummaryNode> nodes, int currentSelectionStart)> _getNodes;
        private IContainer components;
        private Label label1;
        private Label lblScriptName;
        private PictureBox pictureBox3;
        private Label label4;
        private Panel panel1;
        private Button bHelp;
        private Button bClose;
        private PictureBox pictureBox1;
        private Panel panel3;
        private Panel panel4;
        private TabPage tabPage1;
        private TreeView tvSummary;
        private Panel panel2;
        private Label label2;
        private TabControl tabControl1;
        private Button RefreshButton;
        /// <summary>
        /// Added to every element offset before it is turned into an editor position. For example,
        /// an element starting at 10 with an offset of 100 maps to editor index 110.
        /// </summary>
        public int EditorSelectionStartOffset { get; set; }

        /// <summary>
        /// The tree starts empty; a caller must call RefreshNodes to fill it.
        /// </summary>
        public ScriptSummary(Editor.IEditorWindow linkedEditor, Func<(RunResults runResults, IEnumerable<ScriptSummaryNode> nodes, int currentSelectionStart)> getNodes)
        {
            _linkedEditor = linkedEditor;
            _getNodes = getNodes;
            InitializeComponent();
        }

        /// <summary>
        /// Returns false when the editor is gone or the parse failed or had nothing to do, and true
        /// once the tree is rebuilt. A closed editor also disables the Refresh button for good.
        /// </summary>
        public bool RefreshNodes()
        {
            if (_linkedEditor.IsWindowClosed())
            {
                RefreshButton.Enabled = false;
                return false;
            }

            // The tree is cleared before the parse, so a failed parse leaves it empty and keeps
            // the previous offset.
            tvSummary.Nodes.Clear();
            var (runResults, nodes, currentSelectionStart) = _getNodes();
            if ((runResults & (RunResults.ParseError | RunResults.NothingToDo)) != 0) return false;
            EditorSelectionStartOffset = currentSelectionStart;
            Populate(tvSummary.Nodes, nodes);
            return true;
        }

        /// <summary>
        /// Builds the tree depth first, attaching each node's children before adding the node
        /// itself to its parent. Text keeps the prefix/description '\a' delimiter for DrawNode, the
        /// tooltip drops it, and Tag holds the script element that the icon lookup and the
        /// selection handler read.
        /// </summary>
        private static void Populate(TreeNodeCollection parent, IEnumerable<ScriptSummaryNode> data)
        {
            foreach (var node in data)
            {
                //  Add this node
                var treeNode = new TreeNode
                {
                    Text = node.Text,
                    ToolTipText = string.IsNullOrEmpty(node.Text) ? string.Empty : node.Text.Replace("\a", string.Empty),
                    Tag = node.ScriptElement
                };

                //  Then add this node's children
                Populate(treeNode.Nodes, node.Children);

                //  Finally add it to the tree
                parent.Add(treeNode);
            }
        }

        /// <summary>
        /// Draws a one-pixel separator line along the top of the button panel.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, e.ClipRectangle.Width, 0);
        }

        public string ScriptName
        {
            get => lblScriptName.Text;
            set => lblScriptName.Text = value;
        }

        private void bClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// F1 opens the same help topic as the Help button and returns true so the key is consumed.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            //  Respond to F1 when pressed
            if (keyData == Keys.F1)
            {
                HelpUtils.ShowHelpTopicByContextId(HelpContextId.SummarizeScript);
                return true;
            }

            return false;
        }

        private void bHelp_Click(object sender, EventArgs e)
        {
            HelpUtils.ShowHelpTopicByContextId(HelpContextId.SummarizeScript);
        }

        /// <summary>
        /// Paints a node as an optional icon, then the prefix, then the description, in one row
        /// sized to fit all three.
        /// </summary>
        private void tvSummary_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // nothing to draw,
            // but messes up visually if we don't do this - invisible nodes leave blank spaces
            if (e.Bounds.Height == 0) return;

            var icon = GetNodeIcon(e.Node);
            var font = GetNodeFont(e.Node);

            // Parse node text
            var nodeText = e.Node.Text;
            // Only the first '\a' splits the text. "CREATE\aTable x" gives the prefix "CREATE" and
            // the description "Table x"; with no '\a', the whole text is the description and the
            // prefix is empty.
            var delimiterIndex = nodeText.IndexOf('\a');
            var prefix = delimiterIndex >= 0 ? nodeText.Substring(0, delimiterIndex) : string.Empty;
            var suffix = (delimiterIndex >= 0 ? nodeText.Substring(delimiterIndex + 1) : nodeText);

            // step #1: Normalize white space in the *description* only)
            suffix = System.Text.RegularExpressions.Regex.Replace(suffix.Trim(' '), @"(\s|\n|\r)+", " ");

            //measure the three elements of the string
            //Icon, prefix, description
            var flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl;

            var trimFlags = TextFormatFlags.NoPrefix |
                            TextFormatFlags.SingleLine |
                            TextFormatFlags.TextBoxControl |
                            TextFormatFlags.EndEllipsis |
                            TextFormatFlags.VerticalCenter;

            // The extra 2 pixels match the 2-pixel left offset the icon is drawn at, so the prefix
            // starts just past it.
            var iconSize = icon != null ? new Size(icon.Width + 2, icon.Height) : Size.Empty;
            var prefixSize = TextRenderer.MeasureText(e.Graphics, prefix, font, Size.Empty, flags);
            var suffixSize = TextRenderer.MeasureText(e.Graphics, suffix, font, Size.Empty, flags);

            // Then:
            var nodeWidth = (iconSize.Width + prefixSize.Width + suffixSize.Width);
            var nodeHeight = Math.Max(iconSize.Height, Math.Max(prefixSize.Height, suffixSize.Height));
            // The height never drops below the node's own row, so the background fill covers the
            // whole row even for short text.
            nodeHeight = Math.Max(nodeHeight, e.Node.Bounds.Height);
            var nodeSize = new Size(nodeWidth, nodeHeight);
            var bounds = new Rectangle(e.Node.Bounds.Location, nodeSize);

            // Getting colours depends on whether the node is selected...
            Brush backColor;
            Color prefixColour;
            Color suffixColour;
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                // Node is selected, so draw with highlight background
                backColor = SystemBrushes.Highlight;
                prefixColour = SystemColors.HighlightText;
                suffixColour = SystemColors.HighlightText;
            }
            else
            {
                backColor = SystemBrushes.Window;
                // The prefix colour comes from XOR-ing the window colour's ARGB value with
                // yellow's, so it follows the system window colour.
                prefixColour = Color.FromArgb(SystemColors.Window.ToArgb() ^ Color.Yellow.ToArgb());
                suffixColour = SystemColors.ControlText;
            }

            // ... then draw. Order of drawing operations is important for contrast!
            e.Graphics.FillRectangle(backColor, bounds);

            if (icon != null)
            {
                e.Graphics.DrawImage(icon, bounds.X + 2, bounds.Y + (bounds.Height - iconSize.Height) / 2);
            }

            if (e.Node.Tag != null && e.Node.Tag as string == "FIXME====================")
            {
                TextRenderer.DrawText(e.Graphics, nodeText, e.Node.NodeFont, bounds, Color.Red,
                    TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl | TextFormatFlags.EndEllipsis
                    );
            }
            else
            {
                // The prefix starts after the icon, and the description starts after the icon plus
                // the measured prefix width. EndEllipsis cuts off text that overflows its
                // rectangle.
                TextRenderer.DrawText(e.Graphics, prefix, font, new Rectangle(bounds.X + iconSize.Width, bounds.Y, bounds.Width - iconSize.Width, bounds.Height), prefixColour, trimFlags);
                TextRenderer.DrawText(e.Graphics, suffix, font, new Rectangle(bounds.X + prefixSize.Width + iconSize.Width, bounds.Y, bounds.Width - prefixSize.Width - iconSize.Width, bounds.Height), suffixColour, trimFlags);
            }

            // Draw more highlighting if the node is focused
            if ((e.State & TreeNodeStates.Focused) != 0)
            {
                using var focusPen = new Pen(Color.Black) { DashStyle = DashStyle.Dot };
                // One pixel comes off each dimension because DrawRectangle covers width+1 by
                // height+1 pixels, which keeps the dotted focus box inside bounds.
                var r = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                e.Graphics.DrawRectangle(focusPen, r);
            }
        }

        /// <summary>
        /// Walks up from the node through its ancestors and uses the first NodeFont set. If none is
        /// set, it falls back to the tree's font. A null node throws.
        /// </summary>
        private static Font GetNodeFont(TreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            for (var n = node; n != null; n = n.Parent)
            {
                if (n.NodeFont != null)
                {
                    return n.NodeFont;
                }
            }

            return node.TreeView.Font;
        }

        /// <summary>
        /// Picks an icon from the element in Tag; any tag that is not an Element gets no icon.
        /// </summary>
        private Image GetNodeIcon(TreeNode node)
        {
            if (node != null && node.Tag != null)
            {
                var element = node.Tag as Element;
                // A column definition is judged by its first child instead of itself.
                if (element?.Type == Terminals.ColumnDefinition)
                {
                    element = element.FirstChild;
                }
                if (element != null)
                {
                    switch (element.Type)
                    {
                        case Terminals.IndexDeclaration:
                        case Terminals.ViewDeclaration:
                            // Index and view declarations get the table image only when their
                            // first child is an Include; otherwise they break out and get no icon.
                            if (element.FirstChild != null && element.FirstChild.Type == Terminals.Include)
                                return DalbeBexObjectTypesUtil.GetImage(ObjectType.Table);
                            break;
                        case Terminals.TableDeclaration:
                        case Terminals.Column:
                            return DalbeBexObjectTypesUtil.GetImage(ObjectType.Table);
                        case Terminals.Database:
                            return Images.Database;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Clears the highlight only while the editor is still open.
        /// </summary>
        private void ScriptSummary_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_linkedEditor.IsWindowClosed())
            {
                _linkedEditor.RemoveMarkers<ScriptSummaryMarker>();
            }
        }

        /// <summary>
        /// Replaces any previous highlight with one covering the selected node's element, then
        /// scrolls the editor to it.
        /// </summary>
        private void tvSummary_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_linkedEditor.IsWindowClosed())
            {
                return;
            }
            _linkedEditor.RemoveMarkers<ScriptSummaryMarker>();
            if (e.Node.Tag is Element node)
            {
                var start = node.TreeStart;
                var end = node.TreeEnd;

                try
                {
                    // A WITH clause widens the start to the first child of its grandparent, and a
                    // WITH clause or statement widens the end to its next sibling's end.
                    if (node.Type == Terminals.WithClause)
                    {
                        start = node.Parent.Parent.FirstChild.TreeStart;
                    }

                    if (node.Type == Terminals.WithClause || node.Type == Terminals.Statement)
                    {
                        end = node.NextSibling.TreeEnd;
                    }
                }
                catch (NullReferenceException)
                {
                }

                // The tree offsets are relative to the parsed text, so the stored selection offset
                // is added before converting them to editor positions.
                var startPosition = _linkedEditor.ScriptProvider.PositionFromIndex(start + EditorSelectionStartOffset);
                var endPosition = _linkedEditor.ScriptProvider.PositionFromIndex(end + EditorSelectionStartOffset);
                var selection = new Selection(startPosition, endPosition);
                _linkedEditor.AddMarker(new ScriptSummaryMarker(selection));
                _linkedEditor.EnsureVisible(selection);
            }
            return;
        }

        /// <summary>
        /// The return value is ignored; RefreshNodes itself disables this button once the editor
        /// has closed.
        /// </summary>
        private void OnRefreshButtonClick(object sender, EventArgs e)
        {
            RefreshNodes();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets tvSummary to OwnerDrawText so DrawNode paints each node's text, and sets
        /// HideSelection to false so the selection stays visible while the editor has focus. Sets
        /// bClose as the CancelButton so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ScriptSummary));
            label1 = new Label();
            lblScriptName = new Label();
            pictureBox3 = new PictureBox();
            label4 = new Label();
            panel1 = new Panel();
            bClose = new Button();
            bHelp = new Button();
            pictureBox1 = new PictureBox();
            panel3 = new Panel();
            panel4 = new Panel();
            tabPage1 = new TabPage();
            tvSummary = new TreeView();
            panel2 = new Panel();
            label2 = new Label();
            tabControl1 = new TabControl();
            RefreshButton = new Button();
            ((ISupportInitialize)pictureBox3).BeginInit();
            panel1.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            panel3.SuspendLayout();
            panel4.SuspendLayout();
            tabPage1.SuspendLayout();
            panel2.SuspendLayout();
            tabControl1.SuspendLayout();
            SuspendLayout();

            // label1
            label1.AutoSize = true;
            label1.Dock = DockStyle.Left;
            label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Padding = new Padding(16, 15, 0, 0);
            label1.Size = new Size(94, 28);
            label1.TabIndex = 0;
            label1.Text = "Script name:";

            // lblScriptName
            lblScriptName.AutoEllipsis = true;
            lblScriptName.Dock = DockStyle.Fill;
            lblScriptName.Location = new Point(94, 0);
            lblScriptName.Name = "lblScriptName";
            lblScriptName.Padding = new Padding(0, 15, 0, 0);
            lblScriptName.Size = new Size(268, 59);
            lblScriptName.TabIndex = 1;
            lblScriptName.Text = "No script is selected";

            // pictureBox3
            pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
            pictureBox3.InitialImage = (Image)resources.GetObject("pictureBox3.InitialImage");
            pictureBox3.Location = new Point(16, 5);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(34, 33);
            pictureBox3.TabIndex = 14;
            pictureBox3.TabStop = false;

            // label4
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label4.AutoEllipsis = true;
            label4.Location = new Point(62, 5);
            label4.Name = "label4";
            label4.Size = new Size(446, 33);
            label4.TabIndex = 13;
            label4.Text = "Select a keyword to highlight the keyword or the corresponding block of code in the script editor. You can resize this dialog box if required.";
            label4.TextAlign = ContentAlignment.MiddleLeft;

            // panel1
            panel1.BackColor = Color.Transparent;
            panel1.Controls.Add(RefreshButton);
            panel1.Controls.Add(bClose);
            panel1.Controls.Add(bHelp);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 446);
            panel1.MinimumSize = new Size(100, 40);
            panel1.Name = "panel1";
            panel1.Size = new Size(512, 40);
            panel1.TabIndex = 15;
            panel1.Paint += panel1_Paint;

            // bClose
            bClose.AccessibleDescription = "Close";
            bClose.AccessibleName = "Close";
            bClose.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            bClose.DialogResult = DialogResult.Cancel;
            bClose.Location = new Point(419, 8);
            bClose.Name = "bClose";
            bClose.Size = new Size(75, 23);
            bClose.TabIndex = 1;
            bClose.Text = "&Close";
            bClose.UseVisualStyleBackColor = true;
            bClose.Click += bClose_Click;

            // bHelp
            bHelp.AccessibleName = "Help";
            bHelp.Location = new Point(7, 10);
            bHelp.Name = "bHelp";
            bHelp.Size = new Size(75, 23);
            bHelp.TabIndex = 0;
            bHelp.Text = "Help";
            bHelp.UseVisualStyleBackColor = true;
            bHelp.Click += bHelp_Click;

            // pictureBox1
            pictureBox1.Dock = DockStyle.Right;
            pictureBox1.Image = Images.ZalrilioLogo;
            pictureBox1.Location = new Point(362, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Padding = new Padding(10);
            pictureBox1.Size = new Size(150, 59);
            pictureBox1.TabIndex = 16;
            pictureBox1.TabStop = false;

            // panel3
            panel3.Controls.Add(lblScriptName);
            panel3.Controls.Add(pictureBox1);
            panel3.Controls.Add(label1);
            panel3.Dock = DockStyle.Top;
            panel3.Location = new Point(0, 0);
            panel3.MaximumSize = new Size(1000, 59);
            panel3.MinimumSize = new Size(300, 59);
            panel3.Name = "panel3";
            panel3.Size = new Size(512, 59);
            panel3.TabIndex = 17;

            // panel4
            panel4.Controls.Add(label4);
            panel4.Controls.Add(pictureBox3);
            panel4.Dock = DockStyle.Bottom;
            panel4.Location = new Point(0, 406);
            panel4.MaximumSize = new Size(10000, 40);
            panel4.MinimumSize = new Size(100, 40);
            panel4.Name = "panel4";
            panel4.Size = new Size(512, 40);
            panel4.TabIndex = 18;

            // tabPage1
            tabPage1.Controls.Add(tvSummary);
            tabPage1.Controls.Add(panel2);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(504, 321);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Summary";
            tabPage1.UseVisualStyleBackColor = true;

            // tvSummary
            tvSummary.AccessibleDescription = "The script summary in a tree view";
            tvSummary.AccessibleName = "Script summary";
            tvSummary.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tvSummary.DrawMode = TreeViewDrawMode.OwnerDrawText;
            tvSummary.HideSelection = false;
            tvSummary.Location = new Point(3, 36);
            tvSummary.Name = "tvSummary";
            tvSummary.ShowNodeToolTips = true;
            tvSummary.Size = new Size(498, 282);
            tvSummary.TabIndex = 1;
            tvSummary.DrawNode += tvSummary_DrawNode;
            tvSummary.AfterSelect += tvSummary_AfterSelect;

            // panel2
            panel2.Controls.Add(label2);
            panel2.Dock = DockStyle.Top;
            panel2.Location = new Point(3, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(498, 33);
            panel2.TabIndex = 0;

            // label2
            label2.AutoEllipsis = true;
            label2.Dock = DockStyle.Fill;
            label2.Location = new Point(0, 0);
            label2.Name = "label2";
            label2.Padding = new Padding(2);
            label2.Size = new Size(498, 33);
            label2.TabIndex = 0;
            label2.Text = "The actions that this script performs in the order in which they occur.";

            // tabControl1
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 59);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(512, 347);
            tabControl1.TabIndex = 2;

            // RefreshButton
            RefreshButton.Location = new Point(89, 10);
            RefreshButton.Name = "RefreshButton";
            RefreshButton.Size = new Size(75, 23);
            RefreshButton.TabIndex = 2;
            RefreshButton.Text = "Refresh";
            RefreshButton.UseVisualStyleBackColor = true;
            RefreshButton.Click += OnRefreshButtonClick;

            // ScriptSummary
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = bClose;
            ClientSize = new Size(512, 486);
            Controls.Add(tabControl1);
            Controls.Add(panel4);
            Controls.Add(panel3);
            Controls.Add(panel1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimumSize = new Size(320, 320);
            Name = "ScriptSummary";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterParent;
            Text = "SQL Prompt - Summarize Script";
            FormClosing += ScriptSummary_FormClosing;
            ((ISupportInitialize)pictureBox3).EndInit();
            panel1.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            panel4.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
