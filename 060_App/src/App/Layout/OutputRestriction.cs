using App.Maps;
using Collections;
using Geometry;
using GraphLayout;

namespace App.Layout
{
	/// <summary>
	/// Restriction for the output of a layout algorithm.
	/// </summary>
	internal abstract class OutputRestriction
	{
		/// <summary>
		/// OutputRestriction that doesn't restrict the output of a layout algorithm.
		/// </summary>
		public static readonly OutputRestriction None = new NoneRestriction();

		/// <summary>
		/// The private constructor limits subclasses to the nested types, so restrictions can only
		/// be created through the static factories and None.
		/// </summary>
		private OutputRestriction()
		{
		}

		/// <summary>
		/// Called to show the restriction through the layouter's animator; Activate and Deactivate
		/// register and remove the hooks that enforce it.
		/// </summary>
		internal abstract void Apply(IterativeLayouter layouter);

		internal virtual void Activate(IterativeLayouter layouter, LayoutGraph graph)
		{
		}

		internal virtual void Deactivate(IterativeLayouter layouter, LayoutGraph graph)
		{
		}

		/// <summary>
		/// Returns the animator registered as pre-processor of the layouter, adding a new one if there is none.
		/// </summary>
		internal virtual ZoomAndFocusAnimator GetOrAddCage(IterativeLayouter layouter)
		{
			// Scans the pre-processors for an existing animator so repeated calls reuse one
			// instance instead of registering another.
			IObjectIterator iterator = layouter.PreProcessors.GetIterator();
			while (iterator.HasNext)
			{
				// The cast assumes every pre-processor implements IFunctionEvaluator; any other
				// entry throws InvalidCastException.
				IFunctionEvaluator evaluator = (IFunctionEvaluator)iterator.Next();
				ZoomAndFocusAnimator existing = evaluator as ZoomAndFocusAnimator;
				if (existing != null)
				{
					return existing;
				}
			}
			ZoomAndFocusAnimator created = new ZoomAndFocusAnimator();
			layouter.AddPreProcessor(created);
			return created;
		}

		private sealed class NoneRestriction : OutputRestriction
		{
			public NoneRestriction()
			{
			}

			internal override void Apply(IterativeLayouter layouter)
			{
				// Stops any cage shown by an earlier restriction, because the animator stays
				// registered on the layouter.
				GetOrAddCage(layouter).Stop();
			}

			public override string ToString()
			{
				return "OutputRestriction.NONE";
			}
		}

		/// <summary>
		/// Returns an OutputRestriction for a rectangular cage.
		/// </summary>
		/// <param name="x"> The minimum x coordinate. </param>
		/// <param name="y"> The minimum y coordinate. </param>
		/// <param name="w"> The width. </param>
		/// <param name="h"> The height. </param>
		/// <returns> OutputRestriction </returns>
		public static OutputRestriction Rectangular(double x, double y, double w, double h)
		{
			return new RectangularCageRestriction(x, y, w, h);
		}

		private sealed class RectangularCageRestriction : OutputRestriction
		{
			private IWorkItem constraint1;
			private readonly double x;
			private readonly double y;
			private readonly double w;
			private readonly double h;

			public RectangularCageRestriction(double x, double y, double w, double h)
			{
				this.x = x;
				this.y = y;
				this.w = w;
				this.h = h;
				// The same region object is used as both pre-step and final hook, so Deactivate
				// must remove it from both lists.
				this.constraint1 = new RectangleRegion(new RectangleBase.FrameRectangle(x, y, w, h));
			}

			internal override void Apply(IterativeLayouter layouter)
			{
				GetOrAddCage(layouter).ShowRectangle(x, y, w, h);
			}

			internal override void Activate(IterativeLayouter layouter, LayoutGraph graph)
			{
				layouter.AddPreStepHook(constraint1);
				layouter.AddFinalHook(constraint1);
			}

			internal override void Deactivate(IterativeLayouter layouter, LayoutGraph graph)
			{
				layouter.RemovePreStepHook(constraint1);
				layouter.RemoveFinalHook(constraint1);
			}

			public override string ToString()
			{
				return "Rectangular Cage OutputRestriction x:"+x+" y:"+y+" w:"+w+" h:"+h;
			}
		}

		/// <summary>
		/// Returns an OutputRestriction for a circular cage.
		/// </summary>
		/// <param name="cx"> The center x coordinate. </param>
		/// <param name="cy"> The center y coordinate. </param>
		/// <param name="r"> The radius. </param>
		/// <returns> OutputRestriction </returns>
		public static OutputRestriction Circular(double cx, double cy, double r)
		{
			// The constructor takes the radius before the center y, so the arguments are passed in
			// a different order than this method's parameters.
			return new CircularCageRestriction(cx, r, cy);
		}

		private sealed class CircularCageRestriction : OutputRestriction
		{
			private IWorkItem constraint1;
			private IWorkItem constraint2;
			private readonly double cx;
			private readonly double r;
			private readonly double cy;

			public CircularCageRestriction(double cx, double r, double cy)
			{
				this.cx = cx;
				this.r = r;
				this.cy = cy;
				// Bounding square of the circle, for example center (10, 20) and radius 5 give the
				// frame (5, 15, 10, 10). Steps keep nodes in this square and the final hook then
				// fits them to the circle.
				this.constraint1 = new RectangleRegion(new RectangleBase.FrameRectangle(cx - r, cy - r, r * 2, r * 2));
				// Both semi-axes equal r, so the final pass treats the circle as an ellipse with
				// equal axes.
				this.constraint2 = new NodeOverlapRemover(cx, cy, r, r);
			}

			internal override void Apply(IterativeLayouter layouter)
			{
				GetOrAddCage(layouter).ShowCircle(cx, cy, r);
			}

			internal override void Activate(IterativeLayouter layouter, LayoutGraph graph)
			{
				layouter.AddPreStepHook(constraint1);
				layouter.AddFinalHook(constraint2);
			}

			internal override void Deactivate(IterativeLayouter layouter, LayoutGraph graph)
			{
				layouter.RemovePreStepHook(constraint1);
				layouter.RemoveFinalHook(constraint2);
			}

			public override string ToString()
			{
				return "Circular Cage OutputRestriction center x:"+cx+" center y:"+cy+" radius:"+r;
			}
		}

		/// <summary>
		/// Returns an OutputRestriction for an elliptical cage.
		/// </summary>
		/// <param name="x"> The minimum x coordinate. </param>
		/// <param name="y"> The minimum y coordinate. </param>
		/// <param name="width"> The width. </param>
		/// <param name="height"> The height. </param>
		/// <returns> OutputRestriction </returns>
		public static OutputRestriction Elliptical(double x, double y, double width, double height)
		{
			return new EllipticalCageRestriction(x, y, width, height);
		}

		private sealed class EllipticalCageRestriction : OutputRestriction
		{
			private IWorkItem constraint1;
			private IWorkItem constraint2;
			private readonly double x;
			private readonly double y;
			private readonly double width;
			private readonly double height;

			public EllipticalCageRestriction(double x, double y, double width, double height)
			{
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
				this.constraint1 = new RectangleRegion(new RectangleBase.FrameRectangle(x, y, width, height));
				// Converts the frame to center and semi-axes, for example (0, 0, 100, 40) gives
				// center (50, 20) and semi-axes 50 and 20.
				this.constraint2 = new NodeOverlapRemover(x + width * .5, y + height*.5, width*.5, height*.5);
			}

			internal override void Apply(IterativeLayouter layouter)
			{
				GetOrAddCage(layouter).ShowRadial(x, y, width, height);
			}

			internal override void Activate(IterativeLayouter layouter, LayoutGraph graph)
			{
				layouter.AddPreStepHook(constraint1);
				layouter.AddFinalHook(constraint2);
			}

			internal override void Deactivate(IterativeLayouter layouter, LayoutGraph graph)
			{
				layouter.RemovePreStepHook(constraint1);
				layouter.RemoveFinalHook(constraint2);
			}

			public override string ToString()
			{
				return "Elliptical Cage OutputRestriction x:"+x+" y:"+y+" width:"+width+" height:"+height;
			}
		}

		/// <summary>
		/// Returns an OutputRestriction for an aspect ratio.
		/// </summary>
		/// <param name="aspectRatio"> The aspect ratio </param>
		/// <returns> OutputRestriction </returns>
		public static OutputRestriction AspectRatio(double aspectRatio)
		{
			return new AspectRatioRestriction(aspectRatio);
		}

		private sealed class AspectRatioRestriction : OutputRestriction
		{
			private readonly double aspectRatio;

			public AspectRatioRestriction(double aspectRatio)
			{
			    this.aspectRatio = aspectRatio;
			}

			internal override void Apply(IterativeLayouter layouter)
			{
				// Aspect ratio adds no hooks; it only passes the ratio to the animator through
				// SetSpeed.
				GetOrAddCage(layouter).SetSpeed(aspectRatio);
			}

			public override string ToString()
			{
				return "Aspect Ratio OutputRestriction " + aspectRatio;
			}
		}
	}
}
