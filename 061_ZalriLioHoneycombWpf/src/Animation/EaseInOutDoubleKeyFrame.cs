/*
 * Provides a double key frame that moves from the previous value to Value along a fixed cubic
 * Bézier curve that starts and ends slowly. WPF calls InterpolateValueCore with progress from 0 to
 * 1 and uses CreateInstanceCore when it clones the frame.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace ZalriLio.Honeycomb.Wpf.Animation
{
    public class EaseInOutDoubleKeyFrame : DoubleKeyFrame
    {
        protected override Freezable CreateInstanceCore()
        {
            return new EaseInOutDoubleKeyFrame();
        }

        protected override double InterpolateValueCore(double baseValue, double keyFrameProgress)
        {
            if (keyFrameProgress == 0.0)
            {
                return baseValue;
            }
            else if (keyFrameProgress == 1.0)
            {
                return Value;
            }
            else
            {
                var progress = _keySpline.GetSplineProgress(keyFrameProgress);
                // The spline maps linear progress to eased progress, which scales the distance;
                // because the curve is symmetric, progress 0.5 gives 0.5, so base 0 and Value 10
                // yield 5 at the midpoint.
                return baseValue + (Value - baseValue) * progress;
            }
        }

        readonly KeySpline _keySpline = new KeySpline(0.42, 0.0, 0.58, 1.0);
    }
}
