/*
 * ForceModelParameters is an immutable bundle of per-node force settings, passed with its
 * EnergyModel to ForceModelBase and read back through virtual getters.
 */
namespace GraphLayout;

internal static class ForceModels
{
	internal class ForceModelParameters : ForceModelBase
	{
		private readonly IDiagram graph;

		private readonly IVertex node;

		private readonly double stiffnessFactor;

		private readonly double minDistance;

		private readonly double maxDistance;

		private readonly double referenceLength;

		private readonly double nodeRadius;

		private readonly double edgeWeight;

		/// <summary>
		/// Values are stored exactly as passed, with no range checks and no check that MinDistance
		/// is below MaxDistance. The same model goes to the base constructor and is what Graph
		/// returns.
		/// </summary>
		public ForceModelParameters(EnergyModel model, IVertex node, double stiffnessFactor, double minDistance, double maxDistance, double referenceLength, double nodeRadius, double edgeWeight)
			: base(model)
		{
			graph = model;
			this.node = node;
			this.stiffnessFactor = stiffnessFactor;
			this.minDistance = minDistance;
			this.maxDistance = maxDistance;
			this.referenceLength = referenceLength;
			this.nodeRadius = nodeRadius;
			this.edgeWeight = edgeWeight;
		}

		public virtual IDiagram Graph
		{
			get
			{
				return graph;
			}
		}

		public virtual IVertex Node
		{
			get
			{
				return node;
			}
		}

		public virtual double ReferenceLength
		{
			get
			{
				return referenceLength;
			}
		}

		public virtual double NodeRadius
		{
			get
			{
				return nodeRadius;
			}
		}

		public virtual double EdgeWeight
		{
			get
			{
				return edgeWeight;
			}
		}

		public virtual double StiffnessFactor
		{
			get
			{
				return stiffnessFactor;
			}
		}

		public virtual double MinDistance
		{
			get
			{
				return minDistance;
			}
		}

		public virtual double MaxDistance
		{
			get
			{
				return maxDistance;
			}
		}
	}
}
