/*
 * Holds tuning values for orthogonal edge routing as plain get/set properties; nothing is
 * validated, so any value, negative included, is stored as given and only readers decide what it
 * means.
 */
namespace App.Grid.Layout
{
	internal class OrthogonalRoutingSettings
	{
		/// <summary>
		/// All three flags start false until a caller sets them.
		/// </summary>
		private bool orthogonallyRouted;

		private bool sourcePortOptimizationEnabled;

		private bool targetPortOptimizationEnabled;

		/// <summary>
		/// Length defaults grow from first segment (10) to last segment (15) to overall length
		/// (20); the setters do not keep this order.
		/// </summary>
		private double minimumFirstSegmentLength = 10.0;

		private double minimumLastSegmentLength = 15.0;

		private double minimumLength = 20.0;

		private double minimumSlope = 0.3;

		private double minimumDistance = 10.0;

		public virtual double MinimumFirstSegmentLength
		{
			get
			{
				return minimumFirstSegmentLength;
			}
			set
			{
				minimumFirstSegmentLength = value;
			}
		}

		public virtual double MinimumLastSegmentLength
		{
			get
			{
				return minimumLastSegmentLength;
			}
			set
			{
				minimumLastSegmentLength = value;
			}
		}

		public virtual double MinimumLength
		{
			get
			{
				return minimumLength;
			}
			set
			{
				minimumLength = value;
			}
		}

		public virtual double MinimumDistance
		{
			get
			{
				return minimumDistance;
			}
			set
			{
				minimumDistance = value;
			}
		}

		public virtual double MinimumSlope
		{
			get
			{
				return minimumSlope;
			}
			set
			{
				minimumSlope = value;
			}
		}

		/// <summary>
		/// Source and target port optimization are toggled separately, so either end can be enabled
		/// alone.
		/// </summary>
		public virtual bool SourcePortOptimizationEnabled
		{
			get
			{
				return sourcePortOptimizationEnabled;
			}
			set
			{
				sourcePortOptimizationEnabled = value;
			}
		}

		public virtual bool TargetPortOptimizationEnabled
		{
			get
			{
				return targetPortOptimizationEnabled;
			}
			set
			{
				targetPortOptimizationEnabled = value;
			}
		}

		public virtual bool OrthogonallyRouted
		{
			get
			{
				return orthogonallyRouted;
			}
			set
			{
				orthogonallyRouted = value;
			}
		}
	}
}
