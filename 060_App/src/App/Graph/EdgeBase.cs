/*
 * Represents a directed link between two graph nodes as a polyline of points, and registers itself
 * with both end nodes when it is built. The path is created lazily: if none is stored, reading
 * Path or Bounds installs a two-point line between the node centres. Each SetPath recomputes
 * padded bounds through UpdateBounds and then raises PathChanged with the old and new path and
 * bounds.
 */
using System;
using System.Drawing;
using System.Threading;

namespace App.Graph
{
	/// <summary>
	/// Class representing an edge linking two nodes
	/// </summary>
	internal abstract class EdgeBase : GraphItem, IGraphItem, IEdge
	{
		/// <summary>
		/// Null means no path yet; SetPath never stores a non-null array of fewer than two points.
		/// </summary>
		private System.Drawing.Point[] path;

		private readonly GraphNodeBase source;

		private readonly GraphNodeBase target;

		private PathChangedHandler pathChanged;

		/// <summary>
		/// A compare-and-swap loop updates the delegate without taking a lock; if another thread
		/// changed the field between the read and the exchange, the loop retries with the newer
		/// value.
		/// </summary>
		public event PathChangedHandler PathChanged
		{
			add
			{
				PathChangedHandler current = this.pathChanged;
				PathChangedHandler previous;
				do
				{
					previous = current;
					PathChangedHandler combined = (PathChangedHandler)System.Delegate.Combine(previous, value);
					current = System.Threading.Interlocked.CompareExchange<PathChangedHandler>(ref this.pathChanged, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				PathChangedHandler current = this.pathChanged;
				PathChangedHandler previous;
				do
				{
					previous = current;
					PathChangedHandler combined = (PathChangedHandler)System.Delegate.Remove(previous, value);
					current = System.Threading.Interlocked.CompareExchange<PathChangedHandler>(ref this.pathChanged, combined, previous);
				}
				while (current != previous);
			}
		}

		public INodeCollection Nodes
		{
			get
			{
				NodeCollection nodes = new NodeCollection();
				nodes.AddNode(this.source);
				nodes.AddNode(this.target);
				return nodes;
			}
		}

		public INode SourceNode
		{
			get
			{
				return this.source;
			}
		}

		public INode TargetNode
		{
			get
			{
				return this.target;
			}
		}

		/// <summary>
		/// Reading can change state: with no stored path it installs the default one, which sets
		/// bounds and raises PathChanged before the array is returned.
		/// </summary>
		public System.Drawing.Point[] Path
		{
			get
			{
				if (!this.HasPath)
				{
					this.ResetToDefaultPath();
				}
				return this.path;
			}
		}

		private bool HasPath
		{
			get
			{
				return this.path != null && this.path.Length != 0;
			}
		}

		public bool HasDefaultPath
		{
			get
			{
				if (!this.HasPath)
				{
					return true;
				}
				System.Drawing.Point[] array = this.Path;
				// Centres are re-read on each call, so the answer follows the nodes' current
				// CentreLocation rather than the values when the path was set.
				return array.Length == 2 && !(array[0] != this.source.CentreLocation) && !(array[1] != this.target.CentreLocation);
			}
		}

		public override System.Drawing.Rectangle Bounds
		{
			get
			{
				if (!this.HasPath)
				{
					this.ResetToDefaultPath();
				}
				return base.Bounds;
			}
		}

		/// <summary>
		/// Initializes a new Edge instance that connects the given nodes.
		/// Connections are formed in the direction source --> target
		/// </summary>
		public EdgeBase(GraphNodeBase source, GraphNodeBase target)
		{
			this.source = source;
			this.target = target;
			if (source == null)
			{
				throw new System.ArgumentNullException("source");
			}
			if (target == null)
			{
				throw new System.ArgumentNullException("target");
			}
			this.source = source;
			this.target = target;
			this.source.AddOutgoingEdge(this);
			this.target.AddIncomingEdge(this);
		}

		/// <summary>
		/// Unhooks this edge from its source and target nodes.
		/// This should be called before throwing away any object that may be retaining a reference to this edge, because
		/// the references from each end node don't count towards memory reachability.
		/// </summary>
		public void Disconnect()
		{
			this.source.RemoveOutgoingEdge(this);
			this.target.RemoveIncomingEdge(this);
		}

		/// <summary>
		/// Unions one box per segment and skips zero-length segments. A result with zero width or
		/// zero height is widened by 4 on each side, then every box is padded by 16 all round.
		/// Points (10,10) and (10,50) give X 10, Y 10, W 0, H 40; widening gives X 6, W 8; padding
		/// gives X -10, Y -6, W 40, H 72. If all points coincide, the bounds stay (-1,-1,0,0).
		/// </summary>
		protected internal virtual void UpdateBounds()
		{
			System.Drawing.Point[] array = this.Path;
			System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(-1, -1, 0, 0);
			for (int i = 0; i < array.Length - 1; i++)
			{
				System.Drawing.Point point = array[i];
				System.Drawing.Point point2 = array[i + 1];
				if (!(point == point2))
				{
					System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.FromLTRB(System.Math.Min(point.X, point2.X), System.Math.Min(point.Y, point2.Y), System.Math.Max(point.X, point2.X), System.Math.Max(point.Y, point2.Y));
					if (bounds.Width == 0 && bounds.Height == 0)
					{
						bounds = rectangle;
					}
					else
					{
						bounds = System.Drawing.Rectangle.Union(bounds, rectangle);
					}
				}
			}
			if (bounds.Width != 0 || bounds.Height != 0)
			{
				if (bounds.Width == 0)
				{
					bounds.X -= 4;
					bounds.Width += 8;
				}
				if (bounds.Height == 0)
				{
					bounds.Y -= 4;
					bounds.Height += 8;
				}
				bounds.X -= 16;
				bounds.Width += 32;
				bounds.Y -= 16;
				bounds.Height += 32;
			}
			this.SetBounds(bounds);
		}

		protected void OnPathChanged(System.Drawing.Point[] oldPath, System.Drawing.Rectangle oldBounds, System.Drawing.Point[] newPath, System.Drawing.Rectangle newBounds)
		{
			// Copying the delegate first keeps a concurrent unsubscribe from nulling it between
			// the test and the call.
			PathChangedHandler handler = this.pathChanged;
			if (handler != null)
			{
				handler(this, new PathChangedEventArgs(oldPath, oldBounds, newPath, newBounds));
			}
		}

		internal void ResetToDefaultPath()
		{
			this.SetPath(new System.Drawing.Point[]
			{
				this.source.CentreLocation,
				this.target.CentreLocation
			});
		}

		internal void SetPath(System.Drawing.Point[] newPath)
		{
			// Arrays with zero or one point are ignored and raise no event; null is stored.
			if (newPath != null && newPath.Length < 2)
			{
				return;
			}
			System.Drawing.Point[] oldPath = this.path;
			System.Drawing.Rectangle oldBounds = base.Bounds;
			this.path = newPath;
			// With null stored, UpdateBounds reads Path, which installs the default path through a
			// nested SetPath that raises its own PathChanged before this one.
			this.UpdateBounds();
			this.OnPathChanged(oldPath, oldBounds, this.Path, this.Bounds);
		}
	}
}
