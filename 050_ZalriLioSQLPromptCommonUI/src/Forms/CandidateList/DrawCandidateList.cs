/*
 * Paints the rows of a list of SQL object candidates, along with the list's empty-state messages
 * and its check boxes, using GDI text rendering. An instance holds one painting context: the
 * Graphics, the filter text, the size limits, the font height, the layout options and the
 * multi-select state, all fixed at construction. The entry method DrawCandidate optionally paints
 * a schema-owner cell and then calls DrawItem. DrawItem fills the row, draws a check box or an
 * object icon, and sends the candidate by object type to a per-kind drawer. Each drawer paints the
 * name as filter-highlighted fragments and then appends type text, descriptions, owner names or
 * small icons. Every helper takes an x offset relative to the row's left edge and returns the
 * offset after what it drew, so the calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Format.Engine.Formatting.Options;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.AutoCasing;
using ZalriLio.SqlPrompt.Engine.Snippets.Candidates;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ICandidate = ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.ICandidate;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Options.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList
{
    /// <summary>
    /// Each helper returns an x offset measured from bounds.Left, and maxWidth and columnWidth are
    /// measured from that same edge. Where a second column exists, it starts at columnWidth.
    /// </summary>
    internal sealed class DrawCandidateList
    {
        private readonly UIOptions _uIOptions;
        /// <summary>
        /// The text typed so far. It feeds auto-casing of names and, through GetRawFilter, the
        /// underlining of matched characters.
        /// </summary>
        private readonly string _filterString;
        /// <summary>
        /// The upper bound passed to TextRenderer.MeasureText for every measurement.
        /// </summary>
        private readonly Size _maxSize;
        /// <summary>
        /// The height given to CentredRectangle so that text boxes are vertically centred within
        /// the row bounds.
        /// </summary>
        private readonly int _fontHeight;
        private readonly LayoutOptions _layoutOptions;
        /// <summary>
        /// Every private text and image helper draws on this Graphics. The public methods instead
        /// fill backgrounds on the Graphics passed to them, so callers need both to be the same
        /// surface.
        /// </summary>
        private readonly Graphics _graphics;
        private readonly bool _isMultiSelect;
        /// <summary>
        /// Stored by reference, so later changes the caller makes to the set show up in painting.
        /// It is read only when _isMultiSelect is true, because both uses are guarded by that flag.
        /// </summary>
        private readonly HashSet<ICandidate> _checkedItems;

        /// <summary>
        /// Only stores its arguments and validates none of them. checkedItems may be null when
        /// isMultiSelect is false, because every read of it is behind that flag.
        /// </summary>
        internal DrawCandidateList(UIOptions uIOptions, LayoutOptions layoutOptions, Graphics graphics,
            string filterString, Size maxSize, int fontHeight, bool isMultiSelect, HashSet<ICandidate> checkedItems)
        {
            _uIOptions = uIOptions;
            _filterString = filterString;
            _maxSize = maxSize;
            _fontHeight = fontHeight;
            _layoutOptions = layoutOptions;
            _graphics = graphics;
            _isMultiSelect = isMultiSelect;
            _checkedItems = checkedItems;
        }

        /// <summary>
        /// Chooses a drawer from the candidate's ObjectType and returns the x offset where drawing
        /// ended. Kinds that take columnWidth clip the name to that width and may start a second
        /// piece of text at exactly columnWidth.
        /// </summary>
        private int DrawCandidate(ICandidate candidate, Font font, CandidateColor colors, int offset, int maxWidth,
            Rectangle bounds, int columnWidth, bool hasDuplicate)
        {
            switch (candidate.ObjectType)
            {
                case SqlPromptObjectType.Table:
                case SqlPromptObjectType.View:
                    return DrawTableOrView(candidate, font, offset, maxWidth, colors, bounds, hasDuplicate,
                        columnWidth);
                case SqlPromptObjectType.Column:
                    return DrawColumn(candidate, font, offset, maxWidth, colors, bounds, columnWidth);
                case SqlPromptObjectType.UserDefinedType:
                case SqlPromptObjectType.EnumValue:
                    return DrawTextItemList(candidate, font, offset, maxWidth, colors, bounds);
                // A DDL trigger gets an owner column only if it also implements
                // IDmlTriggerCandidate, has an owner, and schema prefixes are not already shown in
                // the separate owner cell. Otherwise only its name is drawn.
                case SqlPromptObjectType.DatabaseDdlTrigger:
                    if (candidate is IDmlTriggerCandidate && candidate.HasOwner && !_uIOptions.ShowSchemaPrefixes)
                        return DrawAllWithOwner(candidate, font, offset, maxWidth, colors, bounds, columnWidth);
                    return DrawTextItemList(candidate, font, offset, maxWidth, colors, bounds);
                case SqlPromptObjectType.Alias:
                case SqlPromptObjectType.AliasTable:
                case SqlPromptObjectType.Synonym:
                case SqlPromptObjectType.SynonymFunction:
                case SqlPromptObjectType.SynonymTable:
                case SqlPromptObjectType.SynonymView:
                    return DrawSynonym(candidate, font, offset, maxWidth, colors, bounds, columnWidth);
                case SqlPromptObjectType.SqlCmdVariable:
                    return DrawSqlCmdVariable(candidate, font, offset, maxWidth, colors, bounds, columnWidth);
                case SqlPromptObjectType.SqlCmdConnect:
                    return DrawSqlCmdLine(candidate, font, offset, maxWidth, colors, bounds);
                case SqlPromptObjectType.Snippet:
                    return DrawSnippet(candidate, font, offset, maxWidth, colors, bounds, columnWidth);
                case SqlPromptObjectType.StringLiteral:
                    return DrawStringLiteral(candidate, font, offset, maxWidth, colors, bounds, columnWidth);
                case SqlPromptObjectType.Variable:
                case SqlPromptObjectType.Parameter:
                case SqlPromptObjectType.SPVariable:
                case SqlPromptObjectType.SPParameter:
                    return DrawVariableOrParameter(candidate, font, offset, maxWidth, colors, bounds);
                // Reserved words and operators ignore the colours passed in and use fixed special
                // colours derived from SystemColors.Control.
                case SqlPromptObjectType.ReservedWord:
                case SqlPromptObjectType.ReservedWordNewLine:
                case SqlPromptObjectType.ReservedWordSpaceBoth:
                case SqlPromptObjectType.Operator:
                    return DrawReservedWord(candidate, font, offset, maxWidth, bounds);
                // Every other object type, including ones added to the enum later, uses the
                // name-with-optional-owner layout.
                default:
                    return DrawDefault(candidate, font, offset, maxWidth, colors, bounds, hasDuplicate, columnWidth);
            }
        }

        /// <summary>
        /// Produces the display text as fragments, each marked highlighted or not, so that
        /// DrawTextItemList can underline the parts that match the filter.
        /// </summary>
        private IEnumerable<TextFragment> GenerateTextItemList(ICandidate candidate)
        {
            var itemList = AutoCasedNameProvider.GetAutoCasedCandidateName(candidate, _filterString,
                new CasingOptions(_layoutOptions));

            // In multi-select mode a checked candidate is drawn as a single plain fragment, so
            // checked rows show no filter underlining.
            if (_isMultiSelect && _checkedItems.Contains(candidate))
            {
                return new[] { new TextFragment(itemList, false) };
            }

            var filterString = candidate.GetRawFilter(_filterString);
            return TextHighlighter.GenerateHighlightFragments(itemList, filterString);
        }

        /// <summary>
        /// Draws the fragments left to right, advancing by each fragment's measured width. For
        /// example, offset 20 with fragments measuring 30 and 15 returns 65. Each fragment gets the
        /// space from its start to maxWidth.
        /// </summary>
        private int DrawTextItemList(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds)
        {
            var textFragments = GenerateTextItemList(candidate);

            var textFormatFlags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter |
                                  TextFormatFlags.NoPadding;
            var size = offset;
            foreach (var fragment in textFragments)
            {
                var measureBounds =
                    DrawingUtils.CentredRectangle(
                        new Rectangle(bounds.Left + size, bounds.Top, maxWidth - size, bounds.Height),
                        new Size(maxWidth - size, _fontHeight), System.Drawing.ContentAlignment.MiddleLeft);

                // Shortens the fragment with an ellipsis to fit the remaining width. The shortened
                // text is the one measured, so the advance matches what was actually painted.
                var ellipsizedItem =
                    TextDrawingUtils.AddEllipsis(_graphics, fragment.Text, font, measureBounds.Size, textFormatFlags);
                var measurement = TextRenderer.MeasureText(_graphics, ellipsizedItem, font, _maxSize, textFormatFlags);
                // Highlighted fragments use a temporary underlined copy of the font. Only that
                // copy is disposed below, because the caller owns the font that was passed in.
                var fragmentFont = fragment.IsHighlighted ? new Font(font, FontStyle.Underline) : font;
                TextRenderer.DrawText(_graphics, ellipsizedItem, fragmentFont, measureBounds, color.Foreground,
                    textFormatFlags);
                if (!ReferenceEquals(fragmentFont, font)) fragmentFont.Dispose();
                size = size + measurement.Width;
            }

            return size;
        }

        /// <summary>
        /// Picks the operator colour when the lexer classifies the completion name as an operator,
        /// and the reserved-word colour otherwise.
        /// </summary>
        private int DrawReservedWord(ICandidate candidate, Font font, int offset, int maxWidth,
            Rectangle bounds)
        {
            var color = candidate.CompletionName.GetFormattingType() == SQLLexer.WordType.Operator
                ? CandidateColor.SpecialForegroundCandidateColors.Operator(SystemColors.Control)
                : CandidateColor.SpecialForegroundCandidateColors.ReservedWord(SystemColors.Control);

            return DrawTextItemList(candidate, font, offset, maxWidth, color, bounds);
        }

        /// <summary>
        /// Appends the trimmed type string after one space, in the same colour as the name. When
        /// GetTypeString returns null, only the name is drawn.
        /// </summary>
        private int DrawVariableOrParameter(ICandidate candidate, Font font, int offset, int maxWidth,
            CandidateColor color, Rectangle bounds)
        {
            var size = DrawTextItemList(candidate, font, offset, maxWidth, color, bounds);

            var typeString = CandidateListBox.GetTypeString(candidate);
            if (typeString != null)
            {
                size = DrawText(" " + typeString.Trim(), font, color, size, maxWidth, bounds);
            }

            return size;
        }

        /// <summary>
        /// The cast throws if a Column-typed candidate does not implement IColumnCandidate. The
        /// name, type, "not null" marker and key icons are all clipped to columnWidth.
        /// </summary>
        private int DrawColumn(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, int columnWidth)
        {
            var columnCandidate = (IColumnCandidate) candidate;
            var size = DrawTextItemList(candidate, font, offset, columnWidth, color, bounds);

            var typeString = CandidateListBox.GetTypeString(columnCandidate);
            // Nullable columns add nothing, so only non-nullable columns carry the " not null"
            // text.
            var nullString = columnCandidate.IsNullable ? "" : " not null";

            size = DrawText(" " + typeString, font,
                CandidateColor.SpecialForegroundCandidateColors.Type(color.Background), size, columnWidth, bounds);
            size = DrawText(nullString, font, CandidateColor.SpecialForegroundCandidateColors.Null(color.Background),
                size, columnWidth, bounds);
            if (columnCandidate.IsPrimaryKeyColumn)
            {
                size = DrawImage(CandidateListIcons.PrimaryKey, 11, size, columnWidth, bounds);
            }

            if (columnCandidate.IsForeignKeyColumn)
            {
                if (columnCandidate.IsPrimaryKeyColumn)
                {
                    // When both key icons appear, this cancels the 2-pixel gap DrawImage inserts
                    // before an image, so the foreign-key icon sits right against the primary-key
                    // icon.
                    size -= 2.ScaleForDpi();
                }

                size = DrawImage(CandidateListIcons.ForeignKey, 11, size, columnWidth, bounds);
            }

            // An aliased column shows the completion name of its inner object after two spaces,
            // right after the key icons, and may extend to the full maxWidth.
            if (columnCandidate is IAliasedColumnCandidate aliasedColumn)
            {
                var aliasName = ((ICandidate)((IScriptedColumnCandidate)aliasedColumn).InnerObject).CompletionName;
                size = DrawText($"  {aliasName}", font,
                    CandidateColor.SpecialForegroundCandidateColors.Alias(color.Background), size, maxWidth, bounds);
            }
            else if (columnCandidate.TableOwner != null)
            {
                // Starts the owner's type name at the fixed second-column position, whatever
                // offset the name, type and icons reached.
                size = columnWidth;
                size = DrawText(((IDataType)columnCandidate.TableOwner).TypeName, font,
                    CandidateColor.SpecialForegroundCandidateColors.Owner(color.Background), size, maxWidth, bounds);
            }

            return size;
        }

        /// <summary>
        /// The width returned for the name is discarded. The variable's value always starts at
        /// columnWidth, which gives SQLCMD variables an aligned value column.
        /// </summary>
        private int DrawSqlCmdVariable(ICandidate candidate, Font font, int offset, int maxWidth,
            CandidateColor color, Rectangle bounds, int columnWidth)
        {
            var sqlCmdCandidate = (ISqlCmdVariableCandidate)candidate;
            DrawTextItemList(candidate, font, offset, columnWidth, color, bounds);

            return DrawText(sqlCmdCandidate.Value, font, color, columnWidth, maxWidth, bounds);
        }

        /// <summary>
        /// Candidates that are ISqlCmdFileCandidate get a literal " (Browse...)" suffix after the
        /// name.
        /// </summary>
        private int DrawSqlCmdLine(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds)
        {
            var size = DrawTextItemList(candidate, font, offset, maxWidth, color, bounds);
            if (candidate is ISqlCmdFileCandidate)
            {
                size = DrawText(" (Browse...)", font, color, size, maxWidth, bounds);
            }

            return size;
        }

        /// <summary>
        /// Casts to the concrete SnippetCandidate type. The shortcut name is clipped to the first
        /// column and the description starts at columnWidth in the description colour.
        /// </summary>
        private int DrawSnippet(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, int columnWidth)
        {
            var snippetCandidate = (SnippetCandidate)candidate;
            DrawTextItemList(candidate, font, offset, columnWidth, color, bounds);

            return DrawText(snippetCandidate.Description, font,
                CandidateColor.SpecialForegroundCandidateColors.Description(color.Background), columnWidth, maxWidth,
                bounds);
        }

        /// <summary>
        /// A candidate typed as a synonym or alias that does not implement ISynonymCandidate falls
        /// back to its name alone across the full width.
        /// </summary>
        private int DrawSynonym(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, int columnWidth)
        {
            if (!(candidate is ISynonymCandidate syn)) return DrawTextItemList(candidate, font, offset, maxWidth, color, bounds);
            
            DrawTextItemList(candidate, font, offset, columnWidth, color, bounds);

            // The second column shows the Name property of the same candidate, read through
            // ICandidate, in the synonym-base-name colour.
            return DrawText(((ICandidate)syn).Name, font, CandidateColor.SpecialForegroundCandidateColors.SynonymBaseName(color.Background),
                columnWidth, maxWidth, bounds);
        }

        /// <summary>
        /// Draws like the default layout, then appends a trigger icon when a table candidate
        /// reports triggers. The icon is clipped at maxWidth, not at columnWidth.
        /// </summary>
        private int DrawTableOrView(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, bool hasDuplicate, int columnWidth)
        {
            var size = DrawDefault(candidate, font, offset, maxWidth, color, bounds, hasDuplicate, columnWidth);
            if (candidate is ITableCandidate tableCandidate && tableCandidate.HasTriggers)
                size = DrawImage(CandidateListIcons.Trigger, 11, size, maxWidth, bounds);
            return size;
        }

        /// <summary>
        /// The name is clipped to the first column, and the owner name starts at columnWidth in the
        /// owner colour. The width returned by the name drawing is ignored.
        /// </summary>
        private int DrawAllWithOwner(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, int columnWidth)
        {
            DrawTextItemList(candidate, font, offset, columnWidth, color, bounds);
            return DrawText(candidate.OwnerCandidateName, font,
                CandidateColor.SpecialForegroundCandidateColors.Owner(color.Background), columnWidth, maxWidth, bounds);
        }

        /// <summary>
        /// The literal itself may use the full width. Only a non-empty description moves to
        /// columnWidth, so a literal wider than columnWidth can be overdrawn by its description.
        /// </summary>
        private int DrawStringLiteral(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, int columnWidth)
        {
            var stringLiteralCandidate = (IStringLiteralCandidate)candidate;
            var size = DrawTextItemList(candidate, font, offset, maxWidth, color, bounds);

            if (string.IsNullOrEmpty(stringLiteralCandidate.Description))
            {
                return size;
            }

            size = columnWidth;
            size = DrawText(stringLiteralCandidate.Description, font,
                CandidateColor.SpecialForegroundCandidateColors.Description(color.Background), size, maxWidth, bounds);
            return size;
        }

        /// <summary>
        /// Returns offset plus the width of the full text, measured before the ellipsis is added.
        /// For example, text 80 wide at offset 100 with maxWidth 150 is painted truncated to 50
        /// pixels but returns 180.
        /// </summary>
        private int DrawText(string text, Font font, CandidateColor color, int offset, int maxWidth, Rectangle bounds)
        {
            var textBounds =
                DrawingUtils.CentredRectangle(
                    new Rectangle(bounds.Left + offset, bounds.Top, maxWidth - offset, bounds.Height),
                    new Size(maxWidth - offset, _fontHeight), System.Drawing.ContentAlignment.MiddleLeft);

            var size = TextRenderer.MeasureText(_graphics, text, font, _maxSize,
                TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            text = TextDrawingUtils.AddEllipsis(_graphics, text, font, textBounds.Size,
                TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

            TextRenderer.DrawText(_graphics, text, font, textBounds, color.Foreground,
                TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

            return offset + size.Width;
        }

        /// <summary>
        /// The owner column is used only when the candidate has an owner, hasDuplicate is set, and
        /// ShowSchemaPrefixes is off. When that option is on, the separate owner cell already shows
        /// the schema.
        /// </summary>
        private int DrawDefault(ICandidate candidate, Font font, int offset, int maxWidth, CandidateColor color,
            Rectangle bounds, bool hasDuplicate, int columnWidth)
        {
            if (candidate.HasOwner && hasDuplicate && !_uIOptions.ShowSchemaPrefixes)
                return DrawAllWithOwner(candidate, font, offset, maxWidth, color, bounds, columnWidth);
            return DrawTextItemList(candidate, font, offset, maxWidth, color, bounds);
        }

        /// <summary>
        /// Draws a square icon of DPI-scaled size, vertically centred, with a 2-pixel gap before
        /// it. It returns offset plus the icon size, without the gap. The visible width is clipped
        /// at bounds.Left + maxWidth.
        /// </summary>
        private int DrawImage(Image image, int imageSize, int offset, int maxWidth, Rectangle bounds)
        {
            imageSize = imageSize.ScaleForDpi();
            var y = bounds.Top + (bounds.Height - imageSize) / 2;
            var x = bounds.Left + offset + 2;
            var width = imageSize;
            // Example: a scaled size of 11, bounds.Left 0, offset 200 and maxWidth 205 give x =
            // 202 and a visible width of 3. The icon is still drawn at full size inside a 3-pixel
            // clip, and the method returns 211.
            var boundsRight = bounds.Left + maxWidth;
            if (boundsRight - x <= width)
            {
                width = boundsRight - x;
            }

            // When there is no room left, nothing is drawn and the offset is returned unchanged.
            if (width <= 0)
            {
                return offset;
            }

            var imageBounds = new Rectangle(x, y, width, imageSize);
            using (_graphics.ClipGraphics(imageBounds))
            {
                _graphics.DrawImage(image, imageBounds.X, imageBounds.Y, imageSize, imageSize);
            }

            return offset + imageSize;
        }

        /// <summary>
        /// Fills the owner cell with the colour for the candidate's type and selection state. It
        /// then writes "owner." right-aligned with an end ellipsis, so the dot meets the name drawn
        /// in the next cell.
        /// </summary>
        private void DrawOwner(Graphics graphics, ICandidate candidate, Font font, Rectangle bounds,
            bool itemChecked, bool shouldDisplayOwner)
        {
            if (candidate == null) return;
            var candidateColor = CandidateColor.GetColorForCandidate(candidate.ObjectType, itemChecked);
            graphics.FillRectangle(candidateColor.BackgroundBrush, bounds);
            try
            {
                if (candidate.HasOwner && shouldDisplayOwner)
                {
                    var textBounds = DrawingUtils.CentredRectangle(bounds,
                        new Size(bounds.Width, _fontHeight),
                        System.Drawing.ContentAlignment.MiddleLeft);

                    TextRenderer.DrawText(graphics, candidate.OwnerCandidateName + ".", font, textBounds,
                        CandidateColor.SpecialForegroundCandidateColors.Owner(candidateColor.Background).Foreground,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.Right |
                        TextFormatFlags.NoPadding);
                }
            }
            catch (NotImplementedException)
            {
            }
        }

        /// <summary>
        /// Writes grey "(No suggestions)" text just past the image area and then draws a dark line
        /// on the bottom pixel row. Rectangle.Bottom is exclusive, so the line uses Bottom - 1.
        /// </summary>
        internal void DrawMultiSelectNoSuggestionsAboveDivider(Graphics graphics, Font font, Rectangle itemRect,
            int imageAreaWidth)
        {
            var textBounds = Rectangle.FromLTRB(itemRect.Left + imageAreaWidth + 2.ScaleForDpi(),
                itemRect.Top, itemRect.Right, itemRect.Bottom);
            textBounds = DrawingUtils.CentredRectangle(textBounds, new Size(textBounds.Width, _fontHeight));
            TextRenderer.DrawText(graphics, "(No suggestions)", font, textBounds,
                SystemColors.GrayText,
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl |
                TextFormatFlags.VerticalCenter
            );
            graphics.DrawLine(SystemPens.ControlDarkDark, itemRect.Left, itemRect.Bottom - 1, itemRect.Right,
                itemRect.Bottom - 1);
        }

        /// <summary>
        /// The owner cell is painted only when ShowSchemaPrefixes is on. The selection flag is
        /// passed on as itemChecked, so it chooses the background and foreground colours in both
        /// cells.
        /// </summary>
        internal void DrawCandidate(
            Graphics graphics,
            ICandidate candidate,
            Font font,
            Rectangle bounds,
            Rectangle ownerRectangle,
            Rectangle imageRectangle,
            bool selected,
            bool shouldDisplayOwner,
            int columnWidth,
            bool hasDuplicate,
            bool listDivider
        )
        {
            if (_uIOptions.ShowSchemaPrefixes)
            {
                DrawOwner(graphics, candidate, font, ownerRectangle, selected, shouldDisplayOwner);
            }

            DrawItem(graphics, candidate, font, bounds, imageRectangle,
                selected, columnWidth, hasDuplicate, listDivider);
        }

        internal void DrawNoSuggestions(Graphics graphics, Font font, Rectangle clientRectangle,
            int itemHeight, bool enabled)
        {
            // Lowers the text top by half the gap between row height and font height so it lines
            // up with where a first row's text would sit. For example, itemHeight 20 and
            // _fontHeight 14 move it down 3 pixels.
            var textRect = Rectangle.FromLTRB(clientRectangle.Left,
                clientRectangle.Top + (itemHeight - _fontHeight) / 2,
                clientRectangle.Right, clientRectangle.Bottom);

            TextRenderer.DrawText(graphics, "No suggestions", font, textRect,
                SystemColors.WindowText,
                TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter
                                            | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl
            );

            // When disabled, the whole client area is filled with the GrayText brush after the
            // text is drawn, which paints over that text.
            if (!enabled)
            {
                graphics.FillRectangle(SystemBrushes.GrayText, clientRectangle);
            }
        }

        /// <summary>
        /// Maps ButtonState flags to a themed check-box state in this order of precedence:
        /// Inactive, then Pushed, then hot, then normal. With visual styles the glyph is centred in
        /// the rectangle at its natural size. Without them ControlPaint draws into the whole
        /// rectangle.
        /// </summary>
        internal static void DrawCheckBox(Graphics graphics, Rectangle rectangle, ButtonState state, bool hot)
        {
            if (VisualStyleRenderer.IsSupported)
            {
                CheckBoxState checkBoxState;

                if ((state & ButtonState.Checked) != 0)
                {
                    checkBoxState = (state & ButtonState.Inactive) != 0 ? CheckBoxState.CheckedDisabled :
                        (state & ButtonState.Pushed) != 0 ? CheckBoxState.CheckedPressed :
                        hot ? CheckBoxState.CheckedHot : CheckBoxState.CheckedNormal;
                }
                else
                {
                    checkBoxState = (state & ButtonState.Inactive) != 0 ? CheckBoxState.UncheckedDisabled :
                        (state & ButtonState.Pushed) != 0 ? CheckBoxState.UncheckedPressed :
                        hot ? CheckBoxState.UncheckedHot : CheckBoxState.UncheckedNormal;
                }

                var glyphSize = CheckBoxRenderer.GetGlyphSize(graphics, checkBoxState);
                var checkBoxRect = DrawingUtils.CentredRectangle(rectangle, glyphSize);

                CheckBoxRenderer.DrawCheckBox(graphics, checkBoxRect.Location, checkBoxState);
            }
            else
            {
                ControlPaint.DrawCheckBox(graphics, rectangle, state);
            }
        }

        /// <summary>
        /// Fills the row and then draws the indicator on the Graphics argument. The name and other
        /// text are drawn through the helpers on the constructor's Graphics. A null candidate
        /// paints nothing, not even the background.
        /// </summary>
        internal void DrawItem(Graphics graphics, ICandidate candidate, Font font, Rectangle bounds,
            Rectangle imageRectangle, bool itemChecked, int columnWidth, bool hasDuplicate, bool listDivider)
        {
            if (candidate == null) return;
            var candidateColor = CandidateColor.GetColorForCandidate(candidate.ObjectType, itemChecked);
            var objectTypeImage = ImageUtils.GetObjectTypeImage(candidate);
            // Row-wide limit passed to the drawers as maxWidth, measured from bounds.Left like
            // every offset.
            int usefulWidth = bounds.Width;

            graphics.FillRectangle(candidateColor.BackgroundBrush, bounds);

            // Multi-select rows show a check box in the image area instead of the object icon, and
            // its state comes from membership in the checked set.
            if (_isMultiSelect)
            {
                ButtonState buttonState =
                    _checkedItems.Contains(candidate) ? ButtonState.Checked : ButtonState.Normal;
                DrawCheckBox(graphics, imageRectangle, buttonState, false);
            }
            else
            {
                if (objectTypeImage != null)
                {
                    graphics.DrawImage(objectTypeImage, imageRectangle);
                }
            }

            // Text starts after the image area plus a fixed 5 pixels and a DPI-scaled 2 pixels.
            // Only the 2-pixel part changes with DPI.
            var size = imageRectangle.Width + 5 + 2.ScaleForDpi();
            var offset = DrawCandidate(candidate, font, candidateColor, size, usefulWidth, bounds, columnWidth,
                hasDuplicate);

            // The divider is drawn on the row's bottom pixel row, ending at bounds.Right. Its
            // start is bounds.Left minus the offset returned by the drawer.
            if (listDivider)
            {
                graphics.DrawLine(SystemPens.ControlLight, bounds.Left - offset, bounds.Bottom - 1, bounds.Right,
                    bounds.Bottom - 1);
            }
        }
    }
}
