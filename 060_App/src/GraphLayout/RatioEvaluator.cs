namespace GraphLayout
{
	/// <summary>
	/// The cool-down options' ratio force: evens out the spread of the layout between its axes, so
	/// the drawing tends to an aspect ratio of 1. On an axis along which the nodes spread more than
	/// on average (standard deviation of the positions) each node is pulled towards the centre, on
	/// one along which they spread less it is pushed out, in proportion to its distance from the
	/// centre in standard deviations. An axis with no spread at all (z in a flat layout) is left
	/// alone. Written from its caller (CoolDownOptions); the class was in no file.
	/// </summary>
	internal class RatioEvaluator : IFunctionEvaluator
	{
		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
		{
			IDiagram layout = context.Layout;
			IVector center = layout.GetVector();
			IVector position = vertex.GetVector();
			// The layout's standard deviations of the x, y and z positions.
			double spreadX = layout.GetHeight();
			double spreadY = layout.GetMinX();
			double spreadZ = layout.GetMinY();
			int axes = 0;
			double sum = 0.0;
			foreach (double spread in new double[] { spreadX, spreadY, spreadZ })
			{
				if (spread > 0.0)
				{
					axes++;
					sum += spread;
				}
			}
			if (axes < 2)
			{
				result.SetCoordinates(0.0, 0.0, 0.0);
				return result;
			}
			double mean = sum / axes;
			result.SetCoordinates(Push(position.GetX() - center.GetX(), spreadX, mean), Push(position.GetY() - center.GetY(), spreadY, mean), Push(position.GetZ() - center.GetZ(), spreadZ, mean));
			return result;
		}

		private static double Push(double offset, double spread, double mean)
		{
			if (spread <= 0.0)
			{
				return 0.0;
			}
			return offset / spread * (mean - spread) / mean;
		}
	}
}
