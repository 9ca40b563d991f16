/*
 * Draws database-object nodes on the graph panel as rounded rectangles. Each node shows its name,
 * a type icon and type name, a database badge and database name, optional status and column text,
 * and an optional importance bar. CreateLayout measures the texts with the given Graphics and
 * builds a NodeLayout at the node's origin; unless printing, it caches that layout on the node's
 * RenderInfo. SetDefaultSize and SetNodeSize resize the node to the layout's extent. Body and
 * shadow drawing take the cached layout, clone it and move the clone to the node's bounds; until a
 * layout is cached they draw nothing, except a printed body, which builds its own. GetNodeColors
 * picks the colors from the node's own colors, the selection, radar painting and printing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZalriLio.DependencyViewer.Graph;
using ZalriLio.DependencyViewer.Engine;
using App.Core;
using App.Dependencies;
using App.Graph;

namespace App.Diagram
{
    /// <summary>
    /// Replaces the base class's fixed size, flat shadow and heat-colored body with measured,
    /// rounded nodes.
    /// </summary>
    internal class NodeRenderer : DefaultNodeRenderer
    {
        /// <summary>
        /// Instead of the base class's fixed 128 by 64 size, the node takes the size its measured
        /// content needs.
        /// </summary>
        public override void SetDefaultSize(GraphPanel panel, Graphics graphics, INode node)
        {
            this.SetNodeSize(panel, graphics, node);
        }

        public void SetNodeSize(GraphPanel panel, Graphics graphics, INode node)
        {
            // ToSize truncates the fractional width and height. Building the layout here also
            // caches it on the node for later drawing.
            node.Resize(this.CreateLayout(panel, graphics, node, false).ExtentRect.Size.ToSize());
        }

        /// <summary>
        /// Measures and caches the layout on the node without changing the node's size.
        /// </summary>
        public void MeasureLayout(GraphPanel panel, Graphics graphics, INode node)
        {
            this.CreateLayout(panel, graphics, node, false);
        }

        /// <summary>
        /// Shared by all renderers. When printing outside radar painting, true keeps each node's
        /// own colors and false gives black on white.
        /// </summary>
        public static bool UseNodeColorsWhenPrinting
        {
            get
            {
                return NodeRenderer.useNodeColorsWhenPrinting;
            }
            set
            {
                NodeRenderer.useNodeColorsWhenPrinting = value;
            }
        }

        /// <summary>
        /// A selected node itself never counts. Otherwise the result is true as soon as any node it
        /// points to is selected.
        /// </summary>
        public bool HasSelectedOutgoing(INode node)
        {
            if (node.IsSelected)
            {
                return false;
            }
            foreach (INode outgoing in node.OutgoingNodes)
            {
                if (outgoing.IsSelected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of HasSelectedOutgoing: false for a selected node, otherwise true if any node
        /// pointing to it is selected.
        /// </summary>
        public bool HasSelectedIncoming(INode node)
        {
            if (node.IsSelected)
            {
                return false;
            }
            foreach (INode incoming in node.IncomingNodes)
            {
                if (incoming.IsSelected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws the whole node body: hidden-dependency marker, rounded fill and outline, icons,
        /// texts and the importance bar. The order matters, because later steps paint over earlier
        /// ones.
        /// </summary>
        public override void DrawConnectednessHeat(GraphPanel panel, Graphics graphics, INode node, bool highlighted, bool printing)
        {
            if (!node.IsVisible)
            {
                return;
            }
            ObjectNode objectNode = node as ObjectNode;
            // This layout was cached by an earlier CreateLayout call without printing. It is null
            // when the node has not been measured yet, and then nothing is drawn.
            NodeRenderer.NodeLayout cachedLayout = (NodeRenderer.NodeLayout)objectNode.RenderInfo;
            if (printing)
            {
                // Printing builds a fresh, uncached layout measured with the printing Graphics, so
                // the on-screen cache is not replaced.
                cachedLayout = this.CreateLayout(panel, graphics, node, true);
            }
            if (cachedLayout == null)
            {
                return;
            }
            // The clone is moved rather than the cache, so the cached layout stays at the node
            // origin and can be reused after the node moves.
            NodeRenderer.NodeLayout layout = cachedLayout.Clone();
            layout.Translate((float)node.Bounds.X, (float)node.Bounds.Y);
            // The casts truncate the float outline to whole pixels for the path and the fill.
            Rectangle rectangle = new Rectangle((int)layout.Outline.Location.X, (int)layout.Outline.Location.Y, (int)layout.Outline.Size.Width, (int)layout.Outline.Size.Height);
            bool isRadarPaint = panel.IsRadarPaint;
            Color backColor;
            Color foreColor;
            Color borderColor;
            this.GetNodeColors(panel, objectNode, isRadarPaint, printing, out backColor, out foreColor, out borderColor);
            // The marker is drawn before the body, to the left of the outline, so the body covers
            // any overlap with the marker's line.
            if (objectNode.HasHiddenDependencies)
            {
                this.DrawHiddenDependencyMarker(graphics, layout.HiddenDependencyRect, borderColor, backColor);
            }
            // A 3-pixel border marks a node that is selected or connected to a selection. Radar
            // painting always gets 1.
            int penSize = (this.UseThickBorder(node, isRadarPaint) ? 3 : 1);
            using (GraphicsPath graphicsPath = this.CreateOutlinePath(node, rectangle))
            {
                // Radar painting only fills the shape, with no outline.
                if (isRadarPaint)
                {
                    GraphicsHelper.FillPath(graphics, graphicsPath, backColor);
                }else{
                    GraphicsHelper.FillAndOutline(graphics, rectangle, graphicsPath, backColor, borderColor, penSize, 30);
                }
            }
            // Radar painting stops after the shape, with no icons or text.
            if (isRadarPaint)
            {
                return;
            }
            // On screen at 10% zoom or less, only the shape is drawn. Printing always draws the
            // details.
            if ((double)panel.ZoomPercent <= 10.0 && !printing)
            {
                return;
            }
            // The image is scaled into a rectangle half its pixel size, as set up in CreateLayout.
            graphics.DrawImage(layout.TypeIcon, layout.TypeIconRect.Left, layout.TypeIconRect.Top, layout.TypeIconRect.Width, layout.TypeIconRect.Height);
            graphics.DrawImage(layout.DatabaseIcon, layout.BadgeRect.Left, layout.BadgeRect.Top, layout.BadgeRect.Width, layout.BadgeRect.Height);
            using (Brush brush = new SolidBrush(foreColor))
            {
                graphics.DrawString(layout.ObjectName, layout.ObjectNameFont, brush, layout.ObjectNameRect);
                graphics.DrawString(layout.TypeName, layout.TypeFont, brush, layout.TypeNameRect);
                // Status and column text are skipped when empty, because their rectangles then
                // have zero size.
                if (layout.StatusText.Length > 0)
                {
                    graphics.DrawString(layout.StatusText, layout.StatusFont, brush, layout.StatusRect);
                }
                if (layout.ColumnText.Length > 0)
                {
                    graphics.DrawString(layout.ColumnText, layout.ColumnFont, brush, layout.ColumnRect);
                }
                graphics.DrawString(layout.DatabaseName, layout.DatabaseNameFont, brush, layout.DatabaseNameRect);
            }
            // The bar is drawn only when the project option is on. CreateLayout also gives the bar
            // zero size when the option is off.
            if (AppHost.Project != null && AppHost.Project.Options.ShowRelativeImportance)
            {
                RectangleF rectangleF = new RectangleF(layout.ImportanceBarRect.Location, layout.ImportanceBarRect.Size);
                // The bar's track is inset by 2 on each side and filled with the back color mixed
                // with black.
                rectangleF.Inflate(-2f, -2f);
                using (Brush brush2 = new SolidBrush(GraphicsHelper.Mix(backColor, Color.Black)))
                {
                    graphics.FillRectangle(brush2, rectangleF);
                }
                rectangleF.Inflate(0f, 0f);
                // The fill is scaled by importance relative to the maximum, with at least 1 as
                // divisor. For example, importance 30 of 60 gives 50%, and on a 180-wide track the
                // red part is 90 wide. Integer division rounds down.
                int num = objectNode.Importance * 100 / Math.Max(1, objectNode.MaxImportance);
                num = num * (int)rectangleF.Width / 100;
                using (Brush brush3 = new SolidBrush(Color.Red))
                {
                    graphics.FillRectangle(brush3, rectangleF.Left, rectangleF.Top, (float)num, rectangleF.Height);
                }
            }
        }

        /// <summary>
        /// Uses only the cached layout, with no printing path, so nothing is drawn before the node
        /// has been measured. The shadow is the outline offset down and right by the panel's shadow
        /// size.
        /// </summary>
        public override void DrawShadow(GraphPanel panel, Graphics graphics, INode node, bool detailed)
        {
            if (!node.IsVisible)
            {
                return;
            }
            ObjectNode objectNode = node as ObjectNode;
            NodeRenderer.NodeLayout cachedLayout = (NodeRenderer.NodeLayout)objectNode.RenderInfo;
            if (cachedLayout == null)
            {
                return;
            }
            NodeRenderer.NodeLayout layout = cachedLayout.Clone();
            layout.Translate((float)node.Bounds.X, (float)node.Bounds.Y);
            Rectangle outline = new Rectangle((int)layout.Outline.Location.X, (int)layout.Outline.Location.Y, (int)layout.Outline.Size.Width, (int)layout.Outline.Size.Height);
            bool fade = !detailed;
            Rectangle rectangle = new Rectangle(outline.Location, outline.Size);
            int shadowSize = panel.ShadowSize;
            rectangle.X += shadowSize;
            rectangle.Y += shadowSize;
            Color color = panel.ShadowBaseColor;
            // A non-detailed draw mixes the shadow color with the panel background.
            if (fade)
            {
                color = GraphicsHelper.Mix(color, panel.BackColor);
            }
            if (objectNode.HasHiddenDependencies)
            {
                RectangleF rectangleF = new RectangleF(layout.HiddenDependencyRect.Location, layout.HiddenDependencyRect.Size);
                // The marker's shadow moves a fixed 2 pixels, not the panel's shadow size.
                rectangleF.Offset(2f, 2f);
                this.DrawHiddenDependencyMarker(graphics, rectangleF, color, color);
            }
            using (GraphicsPath graphicsPath = this.CreateOutlinePath(node, rectangle))
            {
                GraphicsHelper.FillPath(graphics, graphicsPath, color);
            }
        }

        /// <summary>
        /// During radar painting every node counts as highlighted, so none are faded.
        /// </summary>
        private bool IsHighlighted(INode node, bool isRadarPaint)
        {
            return isRadarPaint || this.IsSelectedOrConnected(node);
        }

        /// <summary>
        /// True for the selected node itself or for any node in its connecting set that is
        /// selected.
        /// </summary>
        private bool IsSelectedOrConnected(INode node)
        {
            if (node.IsSelected)
            {
                return true;
            }
            foreach (INode connecting in node.ConnectingNodes)
            {
                if (connecting.IsSelected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Radar painting never uses the thick border.
        /// </summary>
        private bool UseThickBorder(INode node, bool isRadarPaint)
        {
            return !isRadarPaint && this.IsSelectedOrConnected(node);
        }

        /// <summary>
        /// An unresolved reference that is not external gets only the unresolved message. An
        /// external node gets the not-on-graph text, and any other node gets an empty string.
        /// </summary>
        private string GetStatusText(ObjectNode objectNode)
        {
            if (objectNode.IsUnresolved && !objectNode.IsExternal)
            {
                return this.strings["UnresolvedInternalReference"];
            }
            string text = string.Empty;
            if (objectNode.IsExternal)
            {
                text += this.strings["DatabaseNotOnGraph"];
            }
            return text;
        }

        /// <summary>
        /// Column names appear only when ShowColumnNames is on. Index and check-constraint counts
        /// are added only when constraints are also shown as dependencies and the object is a
        /// DatabaseObjectProxy.
        /// </summary>
        private string GetColumnText(ObjectNode objectNode)
        {
            string text = string.Empty;
            if (AppHost.Project != null && AppHost.Project.Options.ShowColumnNames)
            {
                text += objectNode.ColumnNamesAndTypes;
                if (AppHost.Project != null && AppHost.Project.Options.ShowConstraintsAsDependencies)
                {
                    DatabaseObjectProxy proxy = objectNode.Object as DatabaseObjectProxy;
                    if (proxy != null)
                    {
                        if (proxy.IndexCount > 0)
                        {
                            // A blank line separates the index count from the column list. The
                            // check count below is separated by a single line break.
                            if (text.Length > 0)
                            {
                                text += "\r\n\r\n";
                            }
                            text += string.Format(this.strings["IndexCount"], proxy.IndexCount);
                        }
                        if (proxy.CheckConstraintCount > 0)
                        {
                            if (text.Length > 0)
                            {
                                text += "\r\n";
                            }
                            text += string.Format(this.strings["CheckConstraintCount"], proxy.CheckConstraintCount);
                        }
                    }
                }
            }
            // A non-empty result gets a leading line break. For example, columns "a int" and two
            // indexes give a line break, "a int", a blank line, then the index-count text.
            if (text.Length > 0)
            {
                text = "\r\n" + text;
            }
            return text;
        }

        /// <summary>
        /// Builds the positions of every part relative to the node origin, from measured text and
        /// half-size icons. Only layouts built without printing are cached on the node.
        /// </summary>
        private NodeRenderer.NodeLayout CreateLayout(GraphPanel panel, Graphics graphics, INode node, bool printing)
        {
            // Measuring must run on the panel's thread, so a call from any other thread is sent
            // there through Invoke and repeated.
            if (panel.InvokeRequired)
            {
                return (NodeRenderer.NodeLayout)panel.Invoke(new LayoutDelegate(delegate
                {
                    return this.CreateLayout(panel, graphics, node, printing);
                }));
            }
            NodeRenderer.NodeLayout layout = new NodeRenderer.NodeLayout();
            ObjectNode objectNode = node as ObjectNode;
            layout.ObjectName = objectNode.ObjectName;
            layout.TypeName = objectNode.TypeName;
            layout.DatabaseName = objectNode.DatabaseName;
            layout.StatusText = this.GetStatusText(objectNode);
            layout.ColumnText = this.GetColumnText(objectNode);
            layout.ObjectNameFont = this.objectNameFont;
            layout.TypeFont = this.smallFont;
            layout.DatabaseNameFont = this.smallFont;
            layout.OwnerFont = this.ownerFont;
            layout.StatusFont = this.smallFont;
            layout.ColumnFont = this.smallFont;
            layout.TypeIcon = objectNode.Image;
            // When the option is set, the badge uses a copy of the white database image with its
            // transparent pixels whited out.
            if (ObjectNode.NonTransparentImages)
            {
                layout.DatabaseIcon = ImageFilters.WhiteOutTransparent(null, AppHost.Images.Controls["DatabaseWhite"]);
            }
            else
            {
                layout.DatabaseIcon = AppHost.Images.Controls["DatabaseWhite"];
            }
            layout.OwnerSize = new SizeF(0f, 0f);
            // Each text is measured in its font with the Graphics being drawn to, so screen and
            // print layouts can differ.
            layout.ObjectNameSize = graphics.MeasureString(layout.ObjectName, layout.ObjectNameFont);
            layout.TypeSize = graphics.MeasureString(layout.TypeName, layout.TypeFont);
            layout.DatabaseNameSize = graphics.MeasureString(layout.DatabaseName, layout.DatabaseNameFont);
            layout.StatusSize = new SizeF(0f, 0f);
            if (layout.StatusText.Length > 0)
            {
                layout.StatusSize = graphics.MeasureString(layout.StatusText, layout.StatusFont);
            }
            layout.ColumnSize = new SizeF(0f, 0f);
            if (layout.ColumnText.Length > 0)
            {
                layout.ColumnSize = graphics.MeasureString(layout.ColumnText, layout.ColumnFont);
            }
            if (objectNode.HasOwner)
            {
                layout.OwnerSize = graphics.MeasureString(objectNode.OwnerName, layout.OwnerFont);
                // Measured widths are widened by 3% for slack; for example, 100 becomes 103.
                layout.OwnerSize.Width = layout.OwnerSize.Width * 1.03f;
            }
            layout.ObjectNameSize.Width = layout.ObjectNameSize.Width * 1.03f;
            layout.TypeSize.Width = layout.TypeSize.Width * 1.03f;
            // Icons are laid out at half their pixel size. Integer division means an odd width
            // such as 33 gives 16.
            float badgeWidth = (float)(layout.DatabaseIcon.Width / 2);
            float badgeHeight = (float)(layout.DatabaseIcon.Height / 2);
            float iconWidth = (float)(layout.TypeIcon.Width / 2);
            float iconHeight = (float)(layout.TypeIcon.Height / 2);
            // The width is the larger of the name and the middle row: icon, then type plus
            // database name or the wider of status and column, then badge. Then 16 is added, with
            // 200 as the minimum. For example, name 103, icon 16, type 61.8, database name 50 and
            // badge 16 give 143.8, which becomes 159.8 and then 200.
            layout.NodeWidth = Math.Max(layout.ObjectNameSize.Width, iconWidth + 0f + Math.Max(layout.TypeSize.Width + layout.DatabaseNameSize.Width, Math.Max(layout.StatusSize.Width, layout.ColumnSize.Width)) + badgeWidth);
            layout.NodeWidth += 16f;
            layout.NodeWidth = Math.Max(layout.NodeWidth, 200f);
            // The height stacks the name, a 6 gap, the taller of icon and type, status, column and
            // badge, plus 16 and 14. For example, 14 + 6 + 16 + 0 + 0 + 16 + 30 = 82.
            layout.NodeHeight = layout.ObjectNameSize.Height + 6f + Math.Max(iconHeight, layout.TypeSize.Height) + layout.StatusSize.Height + layout.ColumnSize.Height + badgeHeight;
            layout.NodeHeight += 16f;
            layout.NodeHeight += 14f;
            // The extent sets the node's size and the outline is the drawn shape. Both start at
            // the origin and are the same size.
            layout.ExtentRect = new RectangleF(0f, 0f, layout.NodeWidth, layout.NodeHeight);
            layout.Outline = new RectangleF(0f, 0f, layout.NodeWidth, layout.NodeHeight - 0f);
            // The name sits 8 in from the top-left corner.
            layout.ObjectNameRect = new RectangleF(layout.Outline.Left + 8f, layout.Outline.Top + 8f, layout.ObjectNameSize.Width, layout.ObjectNameSize.Height);
            layout.TypeIconRect = new RectangleF(layout.ObjectNameRect.Left, layout.ObjectNameRect.Bottom + 6f, iconWidth, iconHeight);
            // The type name starts right after the icon and is centered on the icon's vertical
            // middle.
            layout.TypeNameRect = new RectangleF(layout.TypeIconRect.Right + 0f, layout.TypeIconRect.Top + layout.TypeIconRect.Height / 2f - layout.TypeSize.Height / 2f, layout.TypeSize.Width, layout.TypeSize.Height);
            // The badge is in the bottom-right corner, inset 8 from both edges.
            layout.BadgeRect = new RectangleF(layout.Outline.Right - 8f - badgeWidth, layout.Outline.Bottom - 8f - badgeHeight, badgeWidth, badgeHeight);
            // Status text ends at the badge's left edge and starts below the lower of the icon and
            // the type name.
            layout.StatusRect = new RectangleF(layout.BadgeRect.Left - layout.StatusSize.Width - 0f, Math.Max(layout.TypeNameRect.Bottom, layout.TypeIconRect.Bottom), layout.StatusSize.Width, layout.StatusSize.Height);
            // Column text starts below the status. With empty status the status height is 0, so
            // columns follow the type row directly.
            layout.ColumnRect = new RectangleF(layout.ObjectNameRect.Left, layout.StatusRect.Bottom, layout.ColumnSize.Width, layout.ColumnSize.Height);
            // The database name ends at the badge's left edge and is centered on the badge's
            // vertical middle.
            layout.DatabaseNameRect = new RectangleF(layout.BadgeRect.Left - layout.DatabaseNameSize.Width - 0f, layout.BadgeRect.Bottom - layout.BadgeRect.Height / 2f - layout.DatabaseNameSize.Height / 2f, layout.DatabaseNameSize.Width, layout.DatabaseNameSize.Height);
            // The hidden-dependency marker is 75 by 10, placed outside the outline's left edge,
            // one third of the way down.
            layout.HiddenDependencyRect = new RectangleF(layout.Outline.Left - 75f, layout.Outline.Top + layout.Outline.Height * 1f / 3f, 75f, 10f);
            // The importance bar spans the width inside 8-pixel margins, 1 below the column text,
            // 12 high.
            layout.ImportanceBarRect = new RectangleF(layout.Outline.Left + 8f, layout.ColumnRect.Bottom + 1f, layout.Outline.Width - 16f, 12f);
            if (AppHost.Project == null || !AppHost.Project.Options.ShowRelativeImportance)
            {
                layout.ImportanceBarRect.Size = new SizeF(0f, 0f);
            }
            // Print layouts are not cached, so the screen's cached layout survives printing.
            if (!printing)
            {
                objectNode.RenderInfo = layout;
            }
            return layout;
        }

        /// <summary>
        /// Every node gets the same rounded rectangle with corner radius 30.
        /// </summary>
        private GraphicsPath CreateOutlinePath(INode node, Rectangle rectangle)
        {
            return GraphicsHelper.CreateRoundedRectangle(rectangle, 30);
        }

        /// <summary>
        /// Draws a filled circle as wide as the bounds are high at the left, then its outline, with
        /// a line from its right side out to 10 past the bounds' width. For bounds 75 by 10 this
        /// gives a 10-pixel circle and a line from x+10 to x+85 at mid-height.
        /// </summary>
        private void DrawHiddenDependencyMarker(Graphics graphics, RectangleF bounds, Color lineColor, Color fillColor)
        {
            float left = bounds.Left;
            float top = bounds.Top;
            float width = bounds.Width;
            float height = bounds.Height;
            using (Brush brush = new SolidBrush(fillColor))
            {
                graphics.FillEllipse(brush, left, top, height, height);
            }
            using (Pen pen = new Pen(lineColor, 1f))
            {
                graphics.DrawLine(pen, left + height, top + height / 2f, left + width + 10f, top + height / 2f);
                graphics.DrawEllipse(pen, left, top, height, height);
            }
        }

        /// <summary>
        /// Starts from the node's own colors, with the border the same as the foreground. Each
        /// later step can override the result of an earlier one.
        /// </summary>
        private void GetNodeColors(GraphPanel panel, ObjectNode objectNode, bool isRadarPaint, bool printing, out Color backColor, out Color foreColor, out Color borderColor)
        {
            backColor = objectNode.BackgroundColor;
            foreColor = objectNode.ForegroundColor;
            borderColor = foreColor;
            // Nodes neither selected nor connected to a selection have all three colors blended
            // with the panel background. Radar painting skips this step.
            if (!this.IsHighlighted(objectNode, isRadarPaint))
            {
                backColor = ColorUtility.Blend(panel.BackColor, backColor, 1, 2);
                foreColor = ColorUtility.Blend(panel.BackColor, foreColor, 1, 2);
                borderColor = ColorUtility.Blend(panel.BackColor, borderColor, 1, 2);
            }
            if (isRadarPaint)
            {
                // Radar painting raises saturation by 50, capped at 255, and lowers value by 100,
                // floored at 0.
                HsvColor hsvColor = HsvColor.FromColor(backColor);
                hsvColor.saturation = Math.Min(255, hsvColor.saturation + 50);
                hsvColor.value = Math.Max(0, hsvColor.value - 100);
                backColor = HsvColor.ToColor(hsvColor);
            }else if (objectNode.IsSelected)
            {
                backColor = this.SelectionBackColor;
                foreColor = this.SelectionForeColor;
                borderColor = this.SelectionBorderColor;
            }
            if (!isRadarPaint)
            {
                // With a selected node on both sides, the border takes InterSelectionBorderColor.
                // With only selected outgoing nodes it takes IncomingToSelectionBorderColor, and
                // with only selected incoming nodes OutgoingFromSelectionBorderColor.
                if (this.HasSelectedOutgoing(objectNode))
                {
                    if (this.HasSelectedIncoming(objectNode))
                    {
                        borderColor = this.InterSelectionBorderColor;
                    }else
                    {
                        borderColor = this.IncomingToSelectionBorderColor;
                    }
                }else if (this.HasSelectedIncoming(objectNode))
                {
                    borderColor = this.OutgoingFromSelectionBorderColor;
                }
            }
            // Printing overrides everything above: radar painting only sets a black back color,
            // and other nodes take their own colors or black on white.
            if (printing)
            {
                if (isRadarPaint)
                {
                    backColor = Color.Black;
                    return;
                }
                if (NodeRenderer.UseNodeColorsWhenPrinting)
                {
                    backColor = objectNode.BackgroundColor;
                    foreColor = objectNode.ForegroundColor;
                    borderColor = foreColor;
                    return;
                }
                foreColor = Color.Black;
                backColor = Color.White;
                borderColor = Color.Black;
            }
        }

        internal BidirectionalLinkMap EntityMap
        {
            get
            {
                return this.entityMap;
            }
            set
            {
                this.entityMap = value;
            }
        }

        /// <summary>
        /// These border and selection colors get their defaults from the fields below and can be
        /// changed per renderer.
        /// </summary>
        public Color IncomingToSelectionBorderColor
        {
            get
            {
                return this.incomingToSelectionBorderColor;
            }
            set
            {
                this.incomingToSelectionBorderColor = value;
            }
        }

        public Color OutgoingFromSelectionBorderColor
        {
            get
            {
                return this.outgoingFromSelectionBorderColor;
            }
            set
            {
                this.outgoingFromSelectionBorderColor = value;
            }
        }

        public Color InterSelectionBorderColor
        {
            get
            {
                return this.interSelectionBorderColor;
            }
            set
            {
                this.interSelectionBorderColor = value;
            }
        }

        public Color SelectionBackColor
        {
            get
            {
                return this.selectionBackColor;
            }
            set
            {
                this.selectionBackColor = value;
            }
        }

        public Color SelectionForeColor
        {
            get
            {
                return this.selectionForeColor;
            }
            set
            {
                this.selectionForeColor = value;
            }
        }

        public Color SelectionBorderColor
        {
            get
            {
                return this.selectionBorderColor;
            }
            set
            {
                this.selectionBorderColor = value;
            }
        }

        private const int Margin = 8;

        private const int HorizontalGap = 0;

        private const int ShadowInset = 4;

        private const int LineSpacing = 6;

        private const int CornerRadius = 30;

        private const int IconSpacing = 6;

        private const int BadgeGap = 0;

        private const int MinimumWidth = 200;

        private const int MinimumHeight = 40;

        private const int ExtendedHeight = 80;

        private const int HiddenMarkerWidth = 75;

        private const int HiddenMarkerHeight = 10;

        private const int ImportanceGap = 1;

        private const int ImportanceBarHeight = 12;

        private const int ImportanceInset = 2;

        /// <summary>
        /// Defaults to false, so printing uses black on white unless this is set.
        /// </summary>
        private static bool useNodeColorsWhenPrinting;

        /// <summary>
        /// Fonts are created once per renderer and shared by every layout. smallFont serves the
        /// type, database name, status and column text.
        /// </summary>
        private readonly Font objectNameFont = new Font("Tahoma", 9f, FontStyle.Bold);

        private readonly Font ownerFont = new Font("Tahoma", 8f);

        private readonly Font smallFont = new Font("Tahoma", 8f);

        /// <summary>
        /// Source of the status text and the index and constraint count formats.
        /// </summary>
        private readonly ResourceStrings strings = AppHost.CreateResourceStrings("Diagram.NodeRenderer");

        private BidirectionalLinkMap entityMap;

        private System.Drawing.Color incomingToSelectionBorderColor = System.Drawing.Color.OrangeRed;

        private System.Drawing.Color outgoingFromSelectionBorderColor = System.Drawing.Color.FromArgb(0, 80, 255);

        private System.Drawing.Color interSelectionBorderColor = System.Drawing.Color.LawnGreen;

        private System.Drawing.Color selectionBackColor = System.Drawing.Color.DarkBlue;

        private System.Drawing.Color selectionForeColor = System.Drawing.Color.White;

        private System.Drawing.Color selectionBorderColor = System.Drawing.Color.SteelBlue;

        /// <summary>
        /// Positions and sizes for one node's parts, relative to the node origin until Translate is
        /// called.
        /// </summary>
        private class NodeLayout
        {
            /// <summary>
            /// A shallow copy: rectangles and sizes are copied as values, while fonts, images and
            /// strings stay shared with the cache.
            /// </summary>
            public NodeLayout Clone()
            {
                return (NodeLayout)base.MemberwiseClone();
            }

            private RectangleF Clone(RectangleF rectangle)
            {
                return new RectangleF(rectangle.Location, rectangle.Size);
            }

            /// <summary>
            /// Shifts all eleven rectangles by the same amount. Sizes, widths and heights are
            /// unchanged.
            /// </summary>
            public void Translate(float dx, float dy)
            {
                this.ExtentRect = this.Offset(this.ExtentRect, dx, dy);
                this.Outline = this.Offset(this.Outline, dx, dy);
                this.ObjectNameRect = this.Offset(this.ObjectNameRect, dx, dy);
                this.TypeIconRect = this.Offset(this.TypeIconRect, dx, dy);
                this.TypeNameRect = this.Offset(this.TypeNameRect, dx, dy);
                this.BadgeRect = this.Offset(this.BadgeRect, dx, dy);
                this.DatabaseNameRect = this.Offset(this.DatabaseNameRect, dx, dy);
                this.StatusRect = this.Offset(this.StatusRect, dx, dy);
                this.ColumnRect = this.Offset(this.ColumnRect, dx, dy);
                this.HiddenDependencyRect = this.Offset(this.HiddenDependencyRect, dx, dy);
                this.ImportanceBarRect = this.Offset(this.ImportanceBarRect, dx, dy);
            }

            private RectangleF Offset(RectangleF rectangle, float dx, float dy)
            {
                RectangleF rectangleF = this.Clone(rectangle);
                rectangleF.Offset(dx, dy);
                return rectangleF;
            }

            public RectangleF Outline;

            public Font DatabaseNameFont;

            public Image DatabaseIcon;

            public RectangleF BadgeRect;

            public string DatabaseName;

            public RectangleF DatabaseNameRect;

            public SizeF DatabaseNameSize;

            public RectangleF HiddenDependencyRect;

            public Image TypeIcon;

            public RectangleF TypeIconRect;

            public RectangleF ImportanceBarRect;

            public float NodeHeight;

            public float NodeWidth;

            public string ObjectName;

            public RectangleF ObjectNameRect;

            public Font ObjectNameFont;

            public SizeF ObjectNameSize;

            public RectangleF ExtentRect;

            public Font OwnerFont;

            public SizeF OwnerSize;

            public string ColumnText;

            public RectangleF ColumnRect;

            public Font ColumnFont;

            public SizeF ColumnSize;

            public string StatusText;

            public RectangleF StatusRect;

            public Font StatusFont;

            public SizeF StatusSize;

            public string TypeName;

            public RectangleF TypeNameRect;

            public Font TypeFont;

            public SizeF TypeSize;
        }

        /// <summary>
        /// Returns object so the result of panel.Invoke can be cast back to NodeLayout.
        /// </summary>
        private delegate object LayoutDelegate();
    }
}
