/*
 * Sets the target length (Weight) of edges whose energy has GetOffsetX exactly 0 or 50. The length
 * is the layouter's NodeSpacing, unless the LayoutDefault data provider gives a positive integer
 * for that edge.
 */
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
    internal class EdgeLengthAssigner : IWorkItem
    {
        private IterativeLayouter layouter;

        internal EdgeLengthAssigner(IterativeLayouter layouter)
        {
            this.layouter = layouter;
        }

        public virtual void Process(SimulationContext context, EnergyModel model)
        {
            ITypedAccessor preferredLengths = model.GetBox().GetDataProvider(IterativeLayouter.LayoutDefault);
            IEdgeCursor cursor = model.GetBox().GetEdgeCursor();
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                EnergyModel.EdgeEnergy energy = (EnergyModel.EdgeEnergy)model.GetPoint(edge);
                // Edges with any other offset keep the weight they already have.
                if (energy.GetOffsetX() == 0d || energy.GetOffsetX() == 50d)
                {
                    double length = layouter.NodeSpacing;
                    if (preferredLengths != null)
                    {
                        int preferredLength = preferredLengths.GetIntValue(edge);
                        // Zero or negative values from the provider are ignored and leave the node
                        // spacing in place.
                        if (preferredLength > 0)
                        {
                            length = preferredLength;
                        }
                    }
                    energy.Weight = length;
                }
                cursor.Advance();
            }
        }
    }
}
