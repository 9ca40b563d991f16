using System.Collections;
using System.Drawing;
using ZalriLio.Windows.Forms;

namespace ZalriLio.LogRescue.Grid
{
	// The grid's cell renderers (in no file: written from their users, GridRenderer and 067's
	// renderers, which set Background, Foreground, Image and the alignment before each cell).

	public interface IGridCellRenderer
	{
		void RenderCell(LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent);
	}

	public abstract class AbstractGridCellRenderer : IGridCellRenderer
	{
		public static readonly StringFormat STRINGFORMAT_LEFT = MakeFormat(StringAlignment.Near);

		protected static StringFormat MakeFormat(StringAlignment alignment)
		{
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.Alignment = alignment;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			return format;
		}

		public abstract void RenderCell(LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent);
	}

	/// <summary>
	/// Draws a cell: its background, an optional image, then the value's text (a group row's text
	/// when there is no cell event).
	/// </summary>
	public class DefaultGridCellRenderer : AbstractGridCellRenderer
	{
		public enum Horizontal
		{
			Left,
			Center,
			Right,
			LEFT = Left
		}

		private static readonly StringFormat s_Center = MakeFormat(StringAlignment.Center);
		private static readonly StringFormat s_Right = MakeFormat(StringAlignment.Far);

		private Color background = UIDefaults.ColorWindow;
		private Color foreground = UIDefaults.ColorWindowText;
		private Image image;
		private int imageTextGap = 2;
		private Horizontal textHorizontalAlignment = Horizontal.Left;
		private bool highlightOverridden;

		public Color Background
		{
			get { return background; }
			set { background = value; }
		}

		public Color Foreground
		{
			get { return foreground; }
			set { foreground = value; }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		public int ImageTextGap
		{
			get { return imageTextGap; }
			set { imageTextGap = value; }
		}

		public Horizontal TextHorizontalAlignment
		{
			get { return textHorizontalAlignment; }
			set { textHorizontalAlignment = value; }
		}

		/// <summary>
		/// Whether a cell the model marks as highlighted is drawn in the grid's highlight colour.
		/// </summary>
		public bool HighlightOverridden
		{
			get { return highlightOverridden; }
			set { highlightOverridden = value; }
		}

		public override void RenderCell(LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent)
		{
			bool selected = rowInfo.Selected && highlightSelection;
			Color back = selected ? SystemColors.Highlight : background;
			Color fore = selected ? SystemColors.HighlightText : foreground;
			if (highlightOverridden && cellInfoEvent != null && cellInfoEvent.Highlight && grid != null)
			{
				fore = grid.HighlightColor;
			}
			using (Brush b = new SolidBrush(back))
			{
				g.FillRectangle(b, bounds);
			}
			Rectangle text = bounds;
			if (image != null)
			{
				g.DrawImage(image, bounds.X + 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
				text.X += image.Width + 2 + imageTextGap;
				text.Width -= image.Width + 2 + imageTextGap;
			}
			object value = cellEvent != null ? cellEvent.Value : rowInfo.Text;
			if (value == null)
			{
				return;
			}
			StringFormat format = textHorizontalAlignment == Horizontal.Right ? s_Right
				: textHorizontalAlignment == Horizontal.Center ? s_Center : STRINGFORMAT_LEFT;
			text.Inflate(-2, 0);
			Font font = grid != null ? grid.Font : UIDefaults.DefaultFont;
			using (Brush b = new SolidBrush(fore))
			{
				g.DrawString(value.ToString(), font, b, text, format);
			}
		}
	}

	/// <summary>
	/// The renderer of each column; a column without one, and group rows, use the default.
	/// </summary>
	public class GridCellRendererManager
	{
		private readonly Hashtable renderers = new Hashtable();
		private IGridCellRenderer defaultRenderer = new DefaultGridCellRenderer();
		private IGridCellRenderer defaultSubGroup = new DefaultGridCellRenderer();

		public IGridCellRenderer this[Column column]
		{
			get
			{
				IGridCellRenderer renderer = (IGridCellRenderer)renderers[column];
				return renderer == null ? defaultRenderer : renderer;
			}
			set { renderers[column] = value; }
		}

		public IGridCellRenderer DefaultSubGroup
		{
			get { return defaultSubGroup; }
			set { defaultSubGroup = value; }
		}
	}
}
