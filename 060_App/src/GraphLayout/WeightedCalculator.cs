/*
 * Wraps another force evaluator and rescales the vector it returns. The vector's length is mapped
 * onto the range from start to end, passed through an easing model and multiplied by Factor. The
 * result is then translated by a time model evaluated at the simulation energy. The time model
 * also makes Evaluate skip all work when it reports that energy as clamped. Fourteen easing
 * functions are shared as static instances and listed in AllModels; each one except Constant
 * returns 0 whenever its input is clamped.
 */
namespace GraphLayout
{
    using System;
    using GraphAlgorithms;

    internal class WeightedCalculator : IFunctionEvaluator
    {
        /// <summary>
        /// The length is end minus start and must not be 0, since ModelProgress divides by it;
        /// start 10 and end 30 give 20. The time model starts as Constant, which never clamps and
        /// always returns 1.
        /// </summary>
        public WeightedCalculator(IFunctionEvaluator calculator, IEasingFunction easing, System.Double startValue, System.Double endValue)
        {
            timeModel = Constant;
            coreCalculator = calculator;
            model = easing;
            start = startValue;
            end = endValue;
            length = endValue - startValue;
            if (length == 0d) throw new ArgumentException("Length must not be 0");
        }

        public virtual IEasingFunction TimeModel
        {
            get { return timeModel; }
            set { timeModel = value; }
        }

        /// <summary>
        /// When ShouldSkip holds, result comes back untouched and the core evaluator is not called.
        /// Otherwise the core's vector is cast to IMutableVector, so the core must return a mutable
        /// vector, and it is scaled and translated in place.
        /// </summary>
        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            if (ShouldSkip(context)) return result;
            var vector = (IMutableVector)coreCalculator.Evaluate(vertex, context, result);
            ScaleResult(vector);
            ApplyTimeFactor(context, vector);
            return vector;
        }

        /// <summary>
        /// Translates by the time model's value at the current energy, which is 1 with the default
        /// Constant model.
        /// </summary>
        private void ApplyTimeFactor(SimulationContext context, IMutableVector vector)
        {
            vector.Translate(TimeProgress(context.Energy));
        }

        /// <summary>
        /// Skips when the time model reports the energy as clamped, or otherwise when Factor is 0.
        /// For example, with Linear as time model, any energy at or below 0 skips.
        /// </summary>
        private bool ShouldSkip(SimulationContext context)
        {
            if (!timeModel.IsClamped(context.Energy))
                return factor == 0d;
            return true;
        }

        /// <summary>
        /// Keeps the direction and sets the length to model(progress) * Factor, where progress
        /// places the current length between start and end. For example, start 0, end 10, model
        /// Quad, Factor 2 and length 5 give progress 0.5 and model 0.25. The new length is 0.5, so
        /// each component is multiplied by 0.1. A zero length is left alone, and a Factor or model
        /// value of 0 calls Normalize instead.
        /// </summary>
        internal virtual void ScaleResult(IMutableVector vector)
        {
            if (factor == 0d)
            {
                vector.Normalize();
                return;
            }
            var currentLength = vector.GetLength();
            if (currentLength == 0d) return;
            var scaledLength = ModelProgress(currentLength);
            if (scaledLength == 0d)
            {
                vector.Normalize();
                return;
            }
            var ratio = scaledLength * factor / currentLength;
            vector.SetX(vector.GetX() * ratio);
            vector.SetY(vector.GetY() * ratio);
            vector.SetZ(vector.GetZ() * ratio);
        }

        /// <summary>
        /// Gives the value's fraction of the start-to-end range before easing; start 10, end 30 and
        /// value 25 give 0.75. Values outside the range give fractions below 0 or above 1, which
        /// each model handles by its own clamp rule.
        /// </summary>
        internal virtual System.Double ModelProgress(System.Double value)
        {
            var progress = (value - start)/ length;
            return model.Evaluate(progress);
        }

        internal virtual System.Double TimeProgress(System.Double value)
        {
            return timeModel.Evaluate(value);
        }

        internal virtual System.Double End
        {
            get { return end; }
        }

        public virtual IEasingFunction Model
        {
            get { return model; }
        }

        public virtual System.Double Factor
        {
            get { return factor; }
            set { factor = value; }
        }

        internal virtual System.Double Start
        {
            get { return start; }
        }

        public virtual IFunctionEvaluator CoreCalculator
        {
            get { return coreCalculator; }
        }

        /// <summary>
        /// IsClamped tells whether an input falls where the curve is cut to 0, which for a time
        /// model also means evaluation is skipped.
        /// </summary>
        public interface IEasingFunction
        {
            System.Double Evaluate(System.Double value);
            System.String GetName();
            System.Boolean IsClamped(System.Double value);
        }

        public override System.String ToString()
        {
            return "WeightedCalculator{coreCalculator=" + coreCalculator + ", factor=" + factor + ", model=" +
                   model + ", timeModel=" + timeModel + "}";
        }

        static WeightedCalculator()
        {
            Linear = new LinearEase();
            LinearNeg = new LinearNegEase();
            Constant = new ConstantEase();
            Quad = new QuadEase();
            QuadNeg = new QuadNegEase();
            Cubic = new CubicEase();
            CubicNeg = new CubicNegEase();
            Sqrt = new SqrtEase();
            SqrtNeg = new SqrtNegEase();
            Linear05 = new Linear05Ease();
            Linear05Neg = new Linear05NegEase();
            Linear075 = new Linear075Ease();
            Linear075Neg = new Linear075NegEase();
            LinearDec05 = new LinearDec05Ease();
            // AllModels lists every shared instance once, with Constant first.
            AllModels = new IEasingFunction[]
            {
                Constant, Linear, LinearNeg, Sqrt, SqrtNeg, Quad, QuadNeg, Cubic, CubicNeg, Linear05, Linear05Neg,
                Linear075, Linear075Neg, LinearDec05
            };
        }

        public static readonly IEasingFunction Linear;

        public static readonly IEasingFunction LinearNeg;

        public static readonly IEasingFunction Constant;

        public static readonly IEasingFunction Quad;

        public static readonly IEasingFunction QuadNeg;

        public static readonly IEasingFunction Cubic;

        public static readonly IEasingFunction CubicNeg;

        public static readonly IEasingFunction Sqrt;

        public static readonly IEasingFunction SqrtNeg;

        public static readonly IEasingFunction Linear05;

        public static readonly IEasingFunction Linear05Neg;

        public static readonly IEasingFunction Linear075;

        public static readonly IEasingFunction Linear075Neg;

        public static readonly IEasingFunction LinearDec05;

        public static readonly IEasingFunction[] AllModels;

        protected IFunctionEvaluator coreCalculator;

        protected IEasingFunction model;

        protected IEasingFunction timeModel;

        private readonly double end;

        private readonly double start;

        private readonly double length;

        /// <summary>
        /// Factor starts at 1, so by default the eased length is used unchanged.
        /// </summary>
        private double factor = 1d;

        private sealed class LinearEase : IEasingFunction
        {
            public LinearEase()
            {
            }

            /// <summary>
            /// Identity above 0 and 0 at or below; inputs above 1 are not capped.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return value;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value <= 0d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear";
            }
        }

        private sealed class LinearNegEase : IEasingFunction
        {
            public LinearNegEase()
            {
            }

            /// <summary>
            /// Falls from 1 at input 0 to 0 at input 1 and stays 0 from there on; below 0 it
            /// exceeds 1, so -0.5 gives 1.5.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return 1d - value;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 1d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear Neg";
            }
        }

        private sealed class ConstantEase : IEasingFunction
        {
            public ConstantEase()
            {
            }

            /// <summary>
            /// Always 1 and never clamped, which makes it the neutral time model: it never causes a
            /// skip and always translates by 1.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                return 1d;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return false;
            }

            String IEasingFunction.GetName()
            {
                return "Constant";
            }
        }

        private sealed class QuadEase : IEasingFunction
        {
            public QuadEase()
            {
            }

            /// <summary>
            /// Squares inputs above 0: 0.5 gives 0.25, and inputs above 1 grow past 1.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return value * value;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value <= 0d;
            }

            String IEasingFunction.GetName()
            {
                return "Quad";
            }
        }

        private sealed class QuadNegEase : IEasingFunction
        {
            public QuadNegEase()
            {
            }

            /// <summary>
            /// (1 - x)^2: 0.5 gives 0.25, and inputs of 1 or more give 0.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return (1d - value) * (1d - value);
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 1d;
            }

            String IEasingFunction.GetName()
            {
                return "Quad Neg";
            }
        }

        private sealed class CubicEase : IEasingFunction
        {
            public CubicEase()
            {
            }

            /// <summary>
            /// Cubes inputs above 0: 0.5 gives 0.125.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return value * value * value;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value <= 0d;
            }

            String IEasingFunction.GetName()
            {
                return "Cubic";
            }
        }

        private sealed class CubicNegEase : IEasingFunction
        {
            public CubicNegEase()
            {
            }

            /// <summary>
            /// (1 - x)^3: 0.5 gives 0.125.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return (1d - value) * (1d - value) * (1d - value);
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 1d;
            }

            String IEasingFunction.GetName()
            {
                return "Cubic Neg";
            }
        }

        private sealed class SqrtEase : IEasingFunction
        {
            public SqrtEase()
            {
            }

            /// <summary>
            /// The clamp at 0 also keeps Math.Sqrt away from negative arguments, which would yield
            /// NaN.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return Math.Sqrt(value);
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value <= 0d;
            }

            String IEasingFunction.GetName()
            {
                return "Sqrt";
            }
        }

        private sealed class SqrtNegEase : IEasingFunction
        {
            public SqrtNegEase()
            {
            }

            /// <summary>
            /// Clamping from 1 upward likewise keeps the argument 1 - value positive for Math.Sqrt.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return Math.Sqrt(1d - value);
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 1d;
            }

            String IEasingFunction.GetName()
            {
                return "Sqrt Neg";
            }
        }

        private sealed class Linear05Ease : IEasingFunction
        {
            public Linear05Ease()
            {
            }

            /// <summary>
            /// Rises from 0 at input 0.5 to 1 at input 1: 0.75 gives 0.5.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return 2d * value - 1d;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value <= 0.5d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear 0.5";
            }
        }

        private sealed class Linear05NegEase : IEasingFunction
        {
            public Linear05NegEase()
            {
            }

            /// <summary>
            /// 1 at input 0 and 0 at 0.5, clamped from 0.5 on: 0.25 gives 0.5.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return -2d * value + 1d;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 0.5d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear 0.5 NEG";
            }
        }

        private sealed class Linear075Ease : IEasingFunction
        {
            public Linear075Ease()
            {
            }

            /// <summary>
            /// 0 at input 0.75 and 1 at input 1: 0.875 gives 0.5.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return 4d * value - 3d;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value <= 0.75d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear 0.75";
            }
        }

        private sealed class Linear075NegEase : IEasingFunction
        {
            public Linear075NegEase()
            {
            }

            /// <summary>
            /// 1 at input 0 and 0 at 0.75, clamped from there on: 0.375 gives 0.5.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return -4d * value / 3d + 1d;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 0.75d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear 0.75 NEG";
            }
        }

        private sealed class LinearDec05Ease : IEasingFunction
        {
            public LinearDec05Ease()
            {
            }

            /// <summary>
            /// Half slope: 1 at input 0, 0.5 at input 1 and 0 at input 2, clamped from 2 on.
            /// </summary>
            public System.Double Evaluate(System.Double value)
            {
                if (IsClamped(value)) return 0d;
                return 1d - value / 2d;
            }

            public System.Boolean IsClamped(System.Double value)
            {
                return value >= 2d;
            }

            String IEasingFunction.GetName()
            {
                return "Linear Dec 0.5";
            }
        }
    }
}
