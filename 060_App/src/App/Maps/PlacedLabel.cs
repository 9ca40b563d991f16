/*
 * Holds one candidate position for a label: its bounds, the model parameter that produced it, the
 * owning label, whether it lies inside the node box, and overlap penalties set by the placer.
 * Propagate commits a chosen candidate by writing its parameter back to the owner.
 */
using App.Geometry;

namespace App.Maps {
	internal class PlacedLabel : IBoundingBoxHolder {
		private Rectangle2 bounds;

		private object modelParameter;

		private ILabelBoxHolder owner;

		/// <summary>
		/// Set by Propagate and never cleared.
		/// </summary>
		private bool propagated;

		private double nodeOverlapPenalty;

		private double edgeOverlapPenalty;

		private bool isInternal;

		/// <summary>
		/// Candidates built with this constructor are not internal.
		/// </summary>
		public PlacedLabel(Point2 pos, Extent size, object param, ILabelBoxHolder owner) : this(pos, size, param, owner, false)
		{
		}

		public PlacedLabel(Point2 pos, Extent size, object param, ILabelBoxHolder owner, bool @internal)
		{
			this.bounds = new Rectangle2(pos, size);
			this.modelParameter = param;
			this.owner = owner;
			this.isInternal = @internal;
		}

		public virtual object ModelParameter
		{
			get
			{
				return this.modelParameter;
			}
		}

		public virtual Point2 Location
		{
			get
			{
				return this.bounds.Location;
			}
		}

		public virtual Extent Size
		{
			// Returns the whole bounds rectangle as its extent, so Width and Height come from the
			// bounds.
			get
			{
				return this.bounds;
			}
		}

		public virtual double X
		{
			get
			{
				return this.Location.X;
			}
		}

		public virtual double Y
		{
			get
			{
				return this.Location.Y;
			}
		}

		public virtual double Width
		{
			get
			{
				return this.Size.Width;
			}
		}

		public virtual double Height
		{
			get
			{
				return this.Size.Height;
			}
		}

		public virtual Rectangle2 BoundingBox
		{
			get
			{
				return this.bounds;
			}
		}

		public virtual ILabelBoxHolder Owner
		{
			get
			{
				return this.owner;
			}
		}

		public virtual bool Internal
		{
			get
			{
				return this.isInternal;
			}
		}

		public virtual void Propagate()
		{
			// Overwrites whatever parameter the owner had; calling again writes the same value.
			this.owner.ModelParameter = this.modelParameter;
			this.propagated = true;
		}

		public virtual double NodeOverlapPenalty
		{
			get
			{
				return this.nodeOverlapPenalty;
			}
			set
			{
				this.nodeOverlapPenalty = value;
			}
		}

		public virtual double EdgeOverlapPenalty
		{
			get
			{
				return this.edgeOverlapPenalty;
			}
			set
			{
				this.edgeOverlapPenalty = value;
			}
		}

		/// <summary>
		/// Sum of both penalties; each starts at zero until set.
		/// </summary>
		public virtual double OverlapPenalty
		{
			get
			{
				return this.nodeOverlapPenalty + this.edgeOverlapPenalty;
			}
		}

		/// <summary>
		/// Same value as ModelParameter.
		/// </summary>
		public virtual object Parameter
		{
			get
			{
				return this.modelParameter;
			}
		}

		public virtual bool Propagated
		{
			get
			{
				return this.propagated;
			}
		}

		public override string ToString()
		{
			return "Label: " + this.owner.ToString() + " Location: " + this.Location.ToString();
		}
	}
}
