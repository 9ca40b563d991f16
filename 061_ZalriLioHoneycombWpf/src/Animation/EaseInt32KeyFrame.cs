/*
 * Provides an integer key frame that eases from the previous value to Value along a cubic Bézier
 * curve that starts quickly and slows toward the end. The result is truncated to an integer.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace ZalriLio.Honeycomb.Wpf.Animation
{
    public class EaseInt32KeyFrame : Int32KeyFrame
    {
        protected override Freezable CreateInstanceCore()
        {
            return new EaseInt32KeyFrame();
        }

        protected override int InterpolateValueCore(int baseValue, double keyFrameProgress)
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
                // The cast truncates toward zero rather than rounding; for example, base 0, Value
                // 3 and eased progress 0.9 give 2.7, which becomes 2.
                return (int)(baseValue + (Value - baseValue) * progress);
            }
        }

        readonly KeySpline _keySpline = new KeySpline(0.25, 0.1, 0.25, 1.0);
    }
}
