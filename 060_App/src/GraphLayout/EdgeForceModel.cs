/*
 * Computes a cost in [0, 1] for each vertex from how its direction changes between calls. Each
 * call reads the vertex's GetMinY value and adds a term based on the cosine between the vertex's
 * current GetOrigin vector and the one seen on the previous call. A DirectionState kept per vertex
 * in a hash map holds both directions and the last two cosines. Which of four weights applies
 * depends on whether the new cosine has the same sign as the previous one and on its own sign.
 * Every call through ComputeWeightedForce moves that history forward, so the order and number of
 * calls per vertex change the results.
 */
using System;
using Geometry;
using GraphAlgorithms;
using App.Maps;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
    internal class EdgeForceModel : ICostEvaluator
    {
        /// <summary>
        /// With these defaults a turn that keeps the sign of the previous cosine is weighted four
        /// times as strongly as one that flips it, for both positive and negative cosines.
        /// </summary>
        private const double DefaultOppositePositiveWeight = 0.01;
        private const double DefaultSameSignPositiveWeight = 0.04;
        private const double DefaultOppositeNegativeWeight = 0.01;
        private const double DefaultSameSignNegativeWeight = 0.04;
        public const double UnitValue = 1d;
        public const double ZeroValue = 0d;

        /// <summary>
        /// ComputeWeightedForce multiplies these by the step cosine; they can still be changed
        /// after construction.
        /// </summary>
        internal double SameSignPositiveWeight;
        internal double OppositePositiveWeight;
        internal double SameSignNegativeWeight;
        internal double OppositeNegativeWeight;
        /// <summary>
        /// Filled lazily by GetState, one DirectionState per vertex; the code shown here never
        /// removes an entry.
        /// </summary>
        private IMap states;

        internal EdgeForceModel()
            : this(DefaultOppositePositiveWeight, DefaultSameSignPositiveWeight, DefaultOppositeNegativeWeight, DefaultSameSignNegativeWeight)
        {
        }

        /// <summary>
        /// The parameters come in opposite/same-sign pairs, positive first; each value is stored in
        /// the field of the same name, whatever the order of the assignments.
        /// </summary>
        internal EdgeForceModel(double oppositePositiveWeight, double sameSignPositiveWeight, double oppositeNegativeWeight, double sameSignNegativeWeight)
        {
            states = new HashMap();
            OppositeNegativeWeight = oppositeNegativeWeight;
            SameSignPositiveWeight = sameSignPositiveWeight;
            OppositePositiveWeight = oppositePositiveWeight;
            SameSignNegativeWeight = sameSignNegativeWeight;
        }

        public virtual double Evaluate(IVertex vertex, SimulationContext context)
        {
            // A vertex whose GetMaxX is exactly 1 scores 0, and its direction state is left as it
            // was.
            if (vertex.GetMaxX() == 1d)
            {
                return 0d;
            }
            double change = ComputeWeightedForce(vertex);
            double value = vertex.GetMinY() + change;
            // Clamped to [0, 1]; e.g. GetMinY 0.98 plus a change of 0.04 gives 1.02, returned as
            // 1.
            return Math.Max(0d, Math.Min(value, 1d));
        }

        internal virtual double ComputeWeightedForce(IVertex vertex)
        {
            DirectionState state = GetState(vertex);
            // Assigning Direction shifts the stored direction into the previous slot and
            // recomputes both cosines, so calling this twice in one step would compare the origin
            // with itself.
            state.Direction = vertex.GetOrigin();
            double cosine = state.Cosine;
            double previousCosine = state.PreviousCosine;
            // A product of zero counts as the same sign, so while PreviousCosine is still 0 the
            // same-sign weights apply. Example: cosine 0.5 after 0.8 gives 0.04 * 0.5 = 0.02;
            // after -0.3 it gives 0.01 * 0.5 = 0.005.
            if (previousCosine * cosine >= 0d)
            {
                if (cosine > 0d)
                {
                    return SameSignPositiveWeight * cosine;
                }
                // A negative cosine (a reversal) gives a negative change, which lowers the value
                // Evaluate returns.
                return SameSignNegativeWeight * cosine;
            }
            if (cosine > 0d)
            {
                return OppositePositiveWeight * cosine;
            }
            return OppositeNegativeWeight * cosine;
        }

        internal virtual DirectionState GetState(IVertex vertex)
        {
            DirectionState state = (DirectionState)states.Get(vertex);
            if (state == null)
            {
                state = new DirectionState();
                states.Put(vertex, state);
            }
            return state;
        }

        /// <summary>
        /// Stores vector components by copying them into its own vectors, so later changes to the
        /// vector passed to Direction do not alter the stored history.
        /// </summary>
        internal class DirectionState
        {
            private IMutableVector direction;
            private IMutableVector previousDirection;
            private double cosine;
            private double previousCosine;

            public DirectionState()
            {
                direction = new Point3F();
                previousDirection = new Point3F();
            }

            /// <summary>
            /// Returns the same field as PreviousCosine.
            /// </summary>
            public virtual double LastCosine => previousCosine;

            public virtual IVector PreviousDirection => previousDirection;

            public virtual IVector Direction
            {
                get => direction;
                set
                {
                    // The previous direction has to be overwritten before the current one, or the
                    // old value would be lost.
                    previousDirection.SetX(direction.GetX());
                    previousDirection.SetY(direction.GetY());
                    previousDirection.SetZ(direction.GetZ());
                    direction.SetX(value.GetX());
                    direction.SetY(value.GetY());
                    direction.SetZ(value.GetZ());
                    UpdateCosine();
                }
            }

            public virtual double Cosine => cosine;

            public virtual double PreviousCosine => previousCosine;

            private void UpdateCosine()
            {
                // The old cosine is saved before the new one is computed, so PreviousCosine always
                // lags Cosine by one assignment.
                previousCosine = cosine;
                double length = direction.GetLength();
                double previousLength = previousDirection.GetLength();
                // If either vector has zero length the cosine is set to 0 instead of dividing by
                // zero.
                if (length != 0d && previousLength != 0d)
                {
                    // Dot product over the product of lengths, in [-1, 1]; e.g. (1,0,0) then
                    // (0,1,0) gives 0, and (1,0,0) then (-2,0,0) gives -1.
                    cosine = (direction.GetX() * previousDirection.GetX() + direction.GetY() * previousDirection.GetY() + direction.GetZ() * previousDirection.GetZ()) / (length * previousLength);
                    return;
                }
                cosine = 0d;
            }
        }
    }
}
