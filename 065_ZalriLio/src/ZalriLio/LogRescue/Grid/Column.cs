using System.ComponentModel;

namespace ZalriLio.LogRescue.Grid
{
	/// <summary>
	/// Basic Column class
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Column
	{
		/// <summary>
		/// Construct a column
		/// </summary>
		public Column()
		{
		}
		/// <summary>
		/// Constructs a column with the given header text and a width of 200 pixels
		/// </summary>
		/// <param name="text">Header text</param>
		public Column(string text)
		{
			this.text = text;
		    // Only this constructor defaults the width to 200. The parameterless one leaves the
		    // width at 0 and the text at null.
		    this.width = 200;
		}
		/// <summary>
		/// Constructs a column with the given header text and width
		/// </summary>
		/// <param name="text">Header text</param>
		/// <param name="width">Width in pixels</param>
		public Column(string text, int width)
		{
			this.text = text;
			this.width = width;
		}
		private string text;
		private int width;
		/// <summary>
		/// A new column can be sorted but not filtered until these flags are changed.
		/// </summary>
		private bool canSort = true;
		private bool canFilter = false;
		/// <summary>
		/// Tag is stored and returned as given, and this class never reads it.
		/// </summary>
		private object tag;

		/// <summary>
		/// Determines whether the column has a filter. Public but rarely used.
		/// </summary>
		public bool CanFilter
		{
			get
			{
				return canFilter;
			}
			set
			{
				canFilter = value;
			}
		}
		/// <summary>
		/// Determines whether the column can be sorted. Does not sort it, just whether you can.
		/// </summary>
		public bool CanSort
		{
			get
			{
				return canSort;
			}
			set
			{
				canSort = value;
			}
		}

		/// <summary>
		/// Additional data for this column.
		/// </summary>
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
		/// <summary>
		/// Name which appears in the grid header.
		/// </summary>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}
		/// <summary>
		/// Width of column in pixels.
		/// </summary>
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}
	}
}
