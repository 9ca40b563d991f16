/*
 * Shows a field's available data generators as a drop-down tree grouped by category and reports
 * the one the user picks. Initialize(field) chooses how to fill the tree from the field's state,
 * and each path ends in AddItems, which adds one category row and its sorted generator rows and
 * selects the row whose DisplayName matches m_DefaultValue. Category rows hold an icon in the
 * ImageId column and generator rows hold a GeneratorDetails in the dataGenerator column, and the
 * draw and input handlers tell the two apart by that column. Choosing a generator row by left
 * click or Return closes the popup and raises GeneratorDetailEvent. The closed editor is painted
 * with m_DefaultValue and its category icon, and m_TextFormatter is always set by Initialize
 * before any of this drawing can run.
 */
namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Imaging;
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
    using ZalriLio.SQLDataGenerator.Engine.Project;
    using ZalriLio.SQLDataGenerator.UI.Properties;
    public partial class SelectGenerator : UserControl
    {
        /// <summary>
        /// Keys are lower case because GetCategroryImage lowers the category name before lookup,
        /// and "default" is the fallback for any category not listed here.
        /// </summary>
        private static readonly Dictionary<string, Image> m_Images = new Dictionary<string, Image>();
        private SDGField m_CurrentField;
        /// <summary>
        /// The generator drawn in the closed editor, and the one AddItems looks for by DisplayName
        /// when it rebuilds the tree.
        /// </summary>
        private GeneratorDetails m_DefaultValue;
        /// <summary>
        /// The node that is refocused when the popup closes, so reopening the popup scrolls back to
        /// it.
        /// </summary>
        private TreeListNode m_SelectedNode;
        private SDG_TextFormatter m_TextFormatter;
        /// <summary>
        /// Raised only for generator rows; category rows have no GeneratorDetails and never raise
        /// it.
        /// </summary>
        public event GeneratorDetailEvent GeneratorDetailEvent;
        public SelectGenerator()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each category key here must appear once.
        /// </summary>
        static SelectGenerator()
        {
            m_Images.Add("default", Resources.CustomGenerator);
            m_Images.Add("computed", Resources.Server);
            m_Images.Add("server assigned", Resources.Server);
            m_Images.Add("foreign key", Resources.key16_Grey);
            m_Images.Add("geographical", Resources.earth);
            m_Images.Add("personal", Resources.personal);
            m_Images.Add("payment", Resources.money);
            m_Images.Add("shopping", Resources.shoppingcart);
            m_Images.Add("generic", Resources.gears);
            m_Images.Add("datapassthrough", Resources.Table);
            m_Images.Add("business", Resources.business);
            m_Images.Add("sql type", Resources.SqlType);
            m_Images.Add("cross column", Resources.CrossColumn16);
            m_Images.Add("iron python script", Resources.Python16);
        }
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Category rows return null from GetValue("dataGenerator"), so Return on them only
            // records the node.
            if (e.KeyData == Keys.Return && treeList1.FocusedNode != null)
            {
                GeneratorDetails gd = treeList1.FocusedNode.GetValue("dataGenerator") as GeneratorDetails;
                m_SelectedNode = treeList1.FocusedNode;
                if (gd != null)
                    m_DefaultValue = gd;
                // With no handler attached, the default still changes but the popup stays open and
                // nothing is raised.
                if (gd != null)
                    if (this.GeneratorDetailEvent != null)
                    {
                        ClosePopup();
                        GeneratorDetailEvent(this, new GeneratorDetailEventArgs(gd));
                    }
            }
        }
        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The hit test makes clicks on expand buttons or empty space do nothing beyond the
                // repaint below.
                TreeListHitInfo info = treeList1.CalcHitInfo(new Point(e.X, e.Y));
                if (info.HitInfoType == HitInfoType.Cell)
                {
                    GeneratorDetails gd = info.Node.GetValue("dataGenerator") as GeneratorDetails;
                    m_SelectedNode = info.Node;
                    if (gd != null)
                    {
                        // Unlike OnKeyDown, the default changes here only when a handler is
                        // attached.
                        if (this.GeneratorDetailEvent != null)
                        {
                            ClosePopup();
                            GeneratorDetailEvent(this, new GeneratorDetailEventArgs(gd));
                            m_DefaultValue = gd;
                        }
                    }
                }
                // The repaint lets the closed editor draw the newly chosen default.
                Refresh();
            }
        }
        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(sender, e);
        }
        private void popupContainerEdit1_Closed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs e)
        {
            // Puts focus back on the remembered node so that the next popup opens at the current
            // choice.
            SelectDefaultNode();
        }
        private void OnCustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Generator rows are drawn as a name followed by a description, and category rows as
            // an icon and a caption. Setting Handled stops the tree's own drawing in both cases.
            GeneratorDetails gd = e.Node.GetValue("dataGenerator") as GeneratorDetails;
            if (gd != null)
            {
                e.Handled = true;
                Graphics gfx = e.Graphics;
                bool selected = e.Node.Selected;
                Rectangle bounds = e.Bounds;
                DrawCustomLine(false, gd, selected, gfx, bounds);
            }
            else
            {
                e.Handled = true;
                Image image = (Image)e.Node.GetValue("ImageId");
                Graphics gfx = e.Graphics;
                bool selected = e.Node.Selected;
                Rectangle bounds = e.Bounds;
                DrawProductLine(e, bounds, image, gfx, selected);
            }
        }
        /// <summary>
        /// Draws a category row: its icon inset 4px left and 2px down, then the caption trimmed
        /// with an ellipsis if the cell is too narrow.
        /// </summary>
        private void DrawProductLine(CustomDrawNodeCellEventArgs e, Rectangle bounds, Image image, Graphics gfx, bool selected)
        {

            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            Brush textBrush = SystemBrushes.ControlText;

            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            if (selected)
                textBrush = SystemBrushes.HighlightText;

            Rectangle image_bounds = new Rectangle(bounds.Left + 4, bounds.Top + 2, image.Width, image.Height);
            gfx.DrawImage(image, image_bounds);
            // The text width runs from the image's Right to the cell's Right. With Left 0 and a
            // 16px image, Right is 20, so the text gets Width-20.
            Rectangle text_bounds = new Rectangle(image_bounds.Right, image_bounds.Top, bounds.Right - image_bounds.Right, bounds.Height);
            gfx.DrawString(e.Node.GetDisplayText(0), this.Font, textBrush, text_bounds, format);
            format.Dispose();
        }

        /// <summary>
        /// Draws the formatted name in the regular font, then "- description" in italics directly
        /// after the measured name width. The disabled check comes after the selected check, so a
        /// disabled control shows grey text even on a selected row.
        /// </summary>
        private void DrawCustomLine(bool displayIcon, GeneratorDetails dg, bool selected, Graphics gfx, Rectangle bounds)
        {
            Font nameFont = SystemFonts.DefaultFont;
            Brush nameBrush = SystemBrushes.ControlText;
            Brush descBrush = SystemBrushes.ControlDarkDark;
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);

            string title = m_TextFormatter.Format(dg.DisplayName);
            string description = m_TextFormatter.Format(dg.Description);
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;

            if (selected)
                descBrush = nameBrush = SystemBrushes.HighlightText;

            if (!this.Enabled)
                descBrush = nameBrush = SystemBrushes.ControlDarkDark;

            // Only OnPaintMainControl passes true, so only the closed editor shows the category
            // icon, while tree rows leave that to their parent category row.
            if (displayIcon)
            {
                Image image = GetCategroryImage(dg);
                int imageWidth = image.Width + 6;

                // The Foreign Key category keeps its full-colour icon even when the control is
                // disabled.
                if (this.Enabled || dg.CategoryName == "Foreign Key")
                {
                    var image_bounds = new Rectangle(bounds.Left + 4, bounds.Top + 2, image.Width, image.Height);
                    gfx.DrawImage(image, image_bounds);
                }
                else
                {
                    // Each output colour channel becomes half the sum of the input R, G and B,
                    // with alpha kept. For example, a pixel (100, 60, 20) becomes (90, 90, 90), a
                    // grey copy of the icon.
                    ColorMatrix colorMatrix = new ColorMatrix(new float[][]
                    {
                    new float[] {0.5f, 0.5f, 0.5f, 0, 0},
                    new float[] {0.5f, 0.5f, 0.5f, 0, 0},
                    new float[] {0.5f, 0.5f, 0.5f, 0, 0},
                    new float[] {0, 0, 0, 1f, 0},
                    new float[] {0, 0, 0, 0, 1f},
                    new float[] {0, 0, 0, 0, 0.0f}
                    });

                    ImageAttributes imageAtt = new ImageAttributes();
                    imageAtt.SetColorMatrix(colorMatrix);
                    gfx.DrawImage(image,
                        new Rectangle(bounds.Left + 4, bounds.Top + 2, image.Width, image.Height),
                        0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAtt);
                    imageAtt.Dispose();
                }


                // Moves the text past the icon plus a 6px gap. For a 16px icon the name starts
                // 22px right of the original left edge and the width shrinks by 22.
                bounds.Offset(imageWidth, 0);
                bounds.Width -= imageWidth;
            }
            else
            {
                bounds.Offset(3, 0);
                // Rows in the table's bound data category show only their title.
                if (IsMappedTableCatagegory(dg))
                    description = null;
            }
            gfx.DrawString(title, nameFont, nameBrush, bounds, format);
            if (!string.IsNullOrEmpty(description))
            {
                string descriptionText = string.Format("- {0}", description);
                // The measured width is cut to an int. For example, a name 80.6px wide moves the
                // description 80px right and takes 80px off its width.
                SizeF size = gfx.MeasureString(title, nameFont);
                Rectangle propertyBounds = bounds;
                propertyBounds.Offset((int)size.Width, 0);
                propertyBounds.Width = bounds.Width - (int)size.Width;
                using (Font font = new Font(nameFont.FontFamily, nameFont.Size, FontStyle.Italic))
                {
                    gfx.DrawString(descriptionText, font, descBrush, propertyBounds, format);
                }
            }
            format.Dispose();
        }

        /// <summary>
        /// ArrayList.Adapter wraps the list without copying, so the sort reorders the caller's list
        /// in place and returns that same instance, ordered by DisplayName.
        /// </summary>
        private static IList<GeneratorDetails> SortIList(IList<GeneratorDetails> list)
        {
            ArrayList.Adapter((IList)list).Sort(new ToStringComparer());
            return list;
        }

        internal string Text
        {
            get { return popupContainerEdit1.Text; }
            set { popupContainerEdit1.Text = ""; }
        }

        /// <summary>
        /// Returns the number of generator rows added, not counting category rows, or 0 for a null
        /// field, which leaves the tree unchanged. A field with GeneratorDetails is handled first,
        /// by the identity check and then the full list. Without GeneratorDetails, foreign key wins
        /// over computed, which wins over identity.
        /// </summary>
        internal int Initialize(SDGField field)
        {
            int counter = 0;
            string tableName = string.Empty;

            m_CurrentField = field;
            m_TextFormatter = new SDG_TextFormatter(m_CurrentField);
            if (field != null)
            {
                if (field.SDGTable.TableDataSource != null)
                {
                    // The text of the table's data source names the category that holds the
                    // field's bound generators.
                    tableName = field.SDGTable.TableDataSource.ToString();
                }

                if (field.GeneratorDetails != null)
                {
                    if (field.IsIdentity)
                    {
                        counter = InitializeMappedOnly(tableName, field.GeneratorDetails, field.GetBoundGeneratorList(), field.ForeignKey);
                    }
                    else
                    {
                        counter = Initialize(tableName, field.GeneratorDetails, field.GetGeneratorList(), field.GetBoundGeneratorList(), field.ForeignKey);
                    }
                }
                else if (field.ForeignKey)
                {
                    counter = InitializeFK();
                }
                else if (field.IsComputed)
                {
                    counter = InitializeComputed();
                }
                else if (field.IsIdentity)
                {
                    counter = InitializeSeverAssigned();
                }
                else
                {
                    counter = InitializeNoGeneratorFound(tableName, field.GetGeneratorList(), field.GetBoundGeneratorList());
                }
            }
            return counter;
        }

        private static Image GetCategroryImage(GeneratorDetails detail)
        {
            Image image = null;
            // The lookup is case-insensitive through lowering: "Foreign Key" becomes "foreign key"
            // and gets the key icon, and any unknown name gets the "default" icon.
            string catKey = detail.CategoryName;
            catKey = catKey.ToLowerInvariant();
            if (m_Images.ContainsKey(catKey))
            {
                image = m_Images[catKey];
            }
            else
            {
                image = m_Images["default"];
            }
            return image;
        }

        private static bool IsMappedTableCatagegory(GeneratorDetails dg)
        {
            bool matchesMappedTable = false;
            // The comparison is case-sensitive, so only the exact spelling "DataPassThrough"
            // matches.
            if (dg.CategoryName == "DataPassThrough")
            {
                matchesMappedTable = true;
            }
            return matchesMappedTable;
        }

        private int InitializeNoGeneratorFound(string text, IList<GeneratorDetails> list, IList<GeneratorDetails> details)
        {
            // Builds the usual tree with no default, then adds "No generator assigned" through
            // AddItem. Because AddItem uses its own dictionary, this adds a second "SQL Type"
            // category row at the end rather than joining an existing one.
            Initialize(text, null, list, details, false);
            return AddItem("SQL Type", "No generator assigned");
        }

        private int InitializeSeverAssigned()
        {
            return AddSingleGeneratorDefault("Server Assigned", "Server Assigned");
        }

        private int InitializeComputed()
        {
            return AddSingleGeneratorDefault("Computed", "Computed");
        }

        private int InitializeFK()
        {
            string catagroyName = "SQL Type";
            string generatorName = "Foreign Key Generator";
            return AddSingleGeneratorDefault(generatorName, catagroyName);
        }

        private int AddSingleGeneratorDefault(string generatorName, string catagoryName)
        {
            // Clearing first leaves a tree with exactly one category holding one entry.
            treeList1.Nodes.Clear();
            return AddItem(catagoryName, generatorName);
        }

        private int AddItem(string catagoryName, string generatorName)
        {

            // Only the category and generator names vary; the description is empty and the
            // dictionary argument is null.
            GeneratorDetails gd = new GeneratorDetails(typeof(ForeignKeyProperty),
                catagoryName, generatorName, "", (IDictionary<string, object>)null);

            List<GeneratorDetails> list = new List<GeneratorDetails>();
            Dictionary<string, IList<GeneratorDetails>> dict = new Dictionary<string, IList<GeneratorDetails>>();
            list.Add(gd);
            // Making the new entry the default before AddItems lets AddItems match it by
            // DisplayName, select it and remember its node.
            m_DefaultValue = gd;
            dict.Add(catagoryName, list);
            return AddItems(dict, catagoryName);

        }

        /// <summary>
        /// Shows only the field's bound generators, in one category named after the table's data
        /// source.
        /// </summary>
        private int InitializeMappedOnly(string mappedName, GeneratorDetails defaultValue, IList<GeneratorDetails> mapped, bool isForeignKey)
        {
            Dictionary<string, IList<GeneratorDetails>> categories = new Dictionary<string, IList<GeneratorDetails>>();
            int counter = 0;
            m_DefaultValue = defaultValue;
            m_SelectedNode = null;
            categories.Add(mappedName, mapped);
            treeList1.Nodes.Clear();
            counter += AddItems(categories, mappedName);
            while (categories.Count > 0)
            {
                foreach (KeyValuePair<string, IList<GeneratorDetails>> pair in categories)
                {
                    counter += AddItems(categories, pair.Key);
                    break;
                }
            }
            return counter;
        }

        private int Initialize(string mappedName, GeneratorDetails defaultValue, IList<GeneratorDetails> details, IList<GeneratorDetails> mapped, bool isForeignKey)
        {
            Dictionary<string, IList<GeneratorDetails>> categories = new Dictionary<string, IList<GeneratorDetails>>();
            int counter = 0;
            m_DefaultValue = defaultValue;
            m_SelectedNode = null;
            // If mappedName equals one of these fixed names, Dictionary.Add throws
            // ArgumentException. Fixed categories with no entries get no row, because AddItems
            // skips empty lists.
            categories.Add("Generic", new List<GeneratorDetails>());
            categories.Add("SQL Type", new List<GeneratorDetails>());
            categories.Add("Personal", new List<GeneratorDetails>());
            categories.Add(mappedName, mapped);
            categories.Add("Geographical", new List<GeneratorDetails>());
            categories.Add("Payment", new List<GeneratorDetails>());
            categories.Add("Cross Column", new List<GeneratorDetails>());
            categories.Add("Iron Python Script", new List<GeneratorDetails>());
            categories.Add("Shopping", new List<GeneratorDetails>());
            foreach (GeneratorDetails detail in details)
            {
                // Category names are matched case-sensitively, so a differently cased name makes a
                // new category.
                if (!categories.ContainsKey(detail.CategoryName))
                {
                    categories.Add(detail.CategoryName, new List<GeneratorDetails>());
                }
                categories[detail.CategoryName].Add(detail);
            }
            treeList1.Nodes.Clear();
            // The table's bound generators come first, followed by these fixed categories in
            // order. Cross Column, Iron Python Script and any other categories follow through the
            // loop below, in the dictionary's enumeration order.
            counter += AddItems(categories, mappedName);
            counter += AddItems(categories, "SQL Type");
            counter += AddItems(categories, "Generic");
            counter += AddItems(categories, "Personal");
            counter += AddItems(categories, "Geographical");
            counter += AddItems(categories, "Payment");
            counter += AddItems(categories, "Shopping");
            while (categories.Count > 0)
            {
                // Only the first pair is taken before breaking out, because AddItems removes that
                // key. Continuing to enumerate a changed Dictionary would throw
                // InvalidOperationException. The loop ends once every key is removed.
                foreach (KeyValuePair<string, IList<GeneratorDetails>> pair in categories)
                {
                    counter += AddItems(categories, pair.Key);
                    break;
                }
            }
            return counter;
        }

        private int AddItems(IDictionary<string, IList<GeneratorDetails>> categories, string categoryName)
        {
            int counter = 0;
            if (categories.ContainsKey(categoryName))
            {
                IList<GeneratorDetails> list = categories[categoryName];
                if (list != null && list.Count > 0)
                {
                    // The icon comes from the first entry's category before sorting, so every
                    // entry in one list is assumed to share a category.
                    Image image = GetCategroryImage(list[0]);
                    list = SortIList(list);
                    counter = list.Count;
                    // The values follow the column order Name, dataGenerator, ImageId, and the
                    // null dataGenerator is what marks this row as a category row.
                    TreeListNode parentNode = treeList1.AppendNode(new object[] { categoryName, null, image }, null);
                    foreach (GeneratorDetails gd in list)
                    {
                        TreeListNode newNode = treeList1.AppendNode(new object[] { gd.DisplayName, gd, null }, parentNode);
                        // If several entries share the default's DisplayName, each is selected and
                        // the last one becomes m_SelectedNode.
                        if (m_DefaultValue != null)
                            if (gd.DisplayName == m_DefaultValue.DisplayName)
                            {
                                parentNode.ExpandAll();
                                newNode.Selected = true;
                                m_SelectedNode = newNode;
                                SelectDefaultNode();
                            }
                    }
                }
                // The key is removed even for a null or empty list, which the loops in both
                // Initialize overloads rely on to end.
                categories.Remove(categoryName);
            }
            return counter;
        }

        private void SelectDefaultNode()
        {
            // Does nothing until some node has been remembered.
            if (m_SelectedNode != null)
            {
                treeList1.SetFocusedNode(m_SelectedNode);
                treeList1.MakeNodeVisible(m_SelectedNode);
            }
        }

        private void ClosePopup()
        {
            // OwnerEdit is null while no popup owns the control, and then nothing is closed.
            if (popupContainerControl1.OwnerEdit != null)
                popupContainerControl1.OwnerEdit.ClosePopup();
        }

        private void OnPaintMainControl(object sender, PaintEventArgs e)
        {
            GeneratorDetails gd = m_DefaultValue;
            if (gd != null)
            {
                Graphics gfx = e.Graphics;
                const bool selected = false;
                Rectangle bounds = popupContainerEdit1.ClientRectangle;
                // Takes 16px off the width so the drawing leaves the combo button strip on the
                // right alone.
                bounds.Width -= 16;
                DrawCustomLine(true, gd, selected, gfx, bounds);
            }
        }

        private class ToStringComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                // Casts both items, so the sorted list may only contain GeneratorDetails. The
                // order is a culture-sensitive string comparison of DisplayName.
                return ((GeneratorDetails)x).DisplayName.CompareTo(((GeneratorDetails)y).DisplayName);
            }
        }

        private void treeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {

        }
    }
}
