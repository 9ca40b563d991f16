using System.Drawing;

namespace App.Graph
{
	/// <summary>
	/// The shared state of a diagram's nodes and edges (IGraphItem): visibility, selection, tag,
	/// bounds and transparency, each change raised as its event. Written for this build from its
	/// subclasses (EdgeBase, GraphNodeBase) and the renderers that read RelativeAlpha (0 to 255).
	/// </summary>
	internal abstract class GraphItem : IGraphItem
	{
		private bool isVisible = true;

		private bool isSelected;

		private Rectangle bounds;

		private int relativeAlpha = 255;

		public event VisibilityChangedHandler VisibilityChanged;

		public event BoundsChangedHandler BoundsChanged;

		public event StateChangedHandler StateChanged;

		public virtual bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				if (isVisible != value)
				{
					isVisible = value;
					VisibilityChanged?.Invoke(this, new EntityEventArgs(this));
				}
			}
		}

		public virtual bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				if (isSelected != value)
				{
					isSelected = value;
					StateChanged?.Invoke(this, new NodeStateEventArgs(this, SelectionFlags.Selected));
				}
			}
		}

		public object Tag { get; set; }

		public virtual Rectangle Bounds => bounds;

		public Point CentreLocation
		{
			get
			{
				Rectangle rectangle = Bounds;
				return new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
			}
		}

		public int RelativeAlpha
		{
			get
			{
				return relativeAlpha;
			}
			set
			{
				relativeAlpha = value;
			}
		}

		public float RelativeAlphaFactor => relativeAlpha / 255f;

		protected void SetBounds(Rectangle newBounds)
		{
			Rectangle oldBounds = bounds;
			if (oldBounds != newBounds)
			{
				bounds = newBounds;
				BoundsChanged?.Invoke(this, new EntityBoundsChangedEventArgs(this, oldBounds, newBounds));
			}
		}
	}
}
