/*
 * Runs one step over the nodes in an order kept in a cached array, and reshuffles that order as it
 * goes. Start rebuilds the array when none is cached or the model's index has changed. For nodes
 * whose state reports GetMaxX() of 1.0, it only clears energy and sets damping. Every other node
 * gets all configured forces, damping and the runner, after which its slot may be swapped. Stop
 * drops the cache so the next Start rebuilds it.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using System;

    internal class SwapOptimizer : DataProviderBase
    {
        private Vertex[] nodes;
        private int graphIndex;
        /// <summary>
        /// Used only in alternate mode, in the swap condition limit · (2 − threshold).
        /// </summary>
        private double threshold = 0.25;
        private bool alternate;
        /// <summary>
        /// Window for alternate-mode swaps, set to NodeCount / 3 + 1 when the array is built; 10
        /// nodes give 4.
        /// </summary>
        private int swapDistance;
        private IMutableVector scratchVector;
        private IMutableVector forceVector;

        internal SwapOptimizer() : this(false)
        {
        }

        internal SwapOptimizer(bool alternate)
        {
            this.scratchVector = new Point3F();
            this.forceVector = new Point3F();
            this.alternate = alternate;
        }

        public virtual double Threshold() => 
            this.threshold;

        public virtual void Threshold(double threshold)
        {
            this.threshold = threshold;
        }

        public virtual bool Alternate() => 
            this.alternate;

        public virtual void Alternate(bool alternate)
        {
            this.alternate = alternate;
        }

        public override void Stop()
        {
            this.nodes = null;
            this.graphIndex = -1;
        }

        public override void Start(SimulationContext context)
        {
            EnergyModel model = context.GetLayout();
            if ((this.nodes == null) || (this.graphIndex != model.GetIndex()))
            {
                this.nodes = this.CollectNodes(model);
            }
            // Swaps can move a not-yet-visited node into an already visited slot, or the reverse,
            // so within one step a node may be visited twice or not at all.
            for (int i = 0; i < this.nodes.Length; i++)
            {
                EnergyModel.NodeEnergy energy = model.GetNodeState(this.nodes[i]);
                if (energy.GetMaxX() == 1.0)
                {
                    energy.ClearEnergy();
                    energy.Damping = this.evaluator.Evaluate(energy, context);
                }
                else
                {
                    this.ApplyForces(energy, context);
                    this.TrySwap(i, energy, context);
                }
            }
        }

        private void TrySwap(int index, IVertex vertex, SimulationContext context)
        {
            double limit = context.Layout.GetMaxX();
            double value = vertex.GetMinY();
            if (this.alternate)
            {
                // Example: with limit 10 and threshold 0.25, the current node is swapped with the
                // slot swapDistance + 1 ahead, wrapping around, once GetMinY exceeds 17.5.
                if (value > (limit * (2.0 - this.threshold)))
                {
                    this.Swap(index, ((index + this.swapDistance) + 1) % this.nodes.Length);
                }
                // On a random coin, two random slots in the window after index, reduced modulo the
                // node count, are exchanged; with two or fewer nodes this is skipped.
                if ((this.nodes.Length > 2) && (context.Random.NextIntInRange(0, 2) == 1))
                {
                    this.Swap(context.Random.NextIntInRange(index + 1, index + this.swapDistance) % this.nodes.Length, context.Random.NextIntInRange(index + 1, index + this.swapDistance) % this.nodes.Length);
                }
            }
            else
            {
                this.Swap(index, context.Random.NextInt(index + 1));
            }
        }

        protected virtual void ApplyForces(EnergyModel.NodeEnergy energy, SimulationContext context)
        {
            // forceVector is shared and zeroed before each force, so an evaluator must not keep
            // the vector it is given.
            energy.ClearEnergy();
            for (int i = 0; i < this.items.Count; i++)
            {
                IFunctionEvaluator force = (IFunctionEvaluator) this.items.GetElementAt(i);
                this.forceVector.Normalize();
                this.BeforeForce(energy);
                energy.AddEnergy(force.Evaluate(energy, context, this.forceVector));
                this.AfterForce(force);
            }
            // Damping is evaluated after all forces are added, and then the runner gets a zeroed
            // scratch vector.
            energy.Damping = this.evaluator.Evaluate(energy, context);
            this.scratchVector.Normalize();
            this.runner.Run(energy, context, this.scratchVector);
        }

        private Vertex[] CollectNodes(EnergyModel model)
        {
            this.graphIndex = model.GetIndex();
            this.swapDistance = (model.GetBox().NodeCount / 3) + 1;
            return model.GetBox().GetNodeArray();
        }

        protected virtual void BeforeForce(EnergyModel.NodeEnergy energy)
        {
        }

        protected virtual void AfterForce(IFunctionEvaluator force)
        {
        }

        /// <summary>
        /// Equal indices are left alone.
        /// </summary>
        private void Swap(int first, int second)
        {
            if (first != second)
            {
                Vertex node = this.nodes[second];
                this.nodes[second] = this.nodes[first];
                this.nodes[first] = node;
            }
        }
    }
}
