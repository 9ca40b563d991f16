/*
 * Builds the display part of a payload as a summary and a detailed view. GetDataImpl combines the
 * high-contrast flag and a screen-wide DPI from MonitorDpiInfoHelper with per-screen data from
 * GetScreens. GetScreens maps every Screen through GetDisplay, which uses RectangleToObject for
 * bounds and working area. Each level returns a PayloadData pair: the Summary halves are gathered
 * into the summary object and the Detailed halves into the detailed one.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.DotNetFramework
{
    internal sealed class DisplayDataSource : PayloadDataSourceBase
    {
        public DisplayDataSource(OnDataError onError) : base(false, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            var screenData = GetPayloadDataSafely(GetScreens);
            // The same DPI result object goes into both views; only the screens entry differs
            // between them.
            var dpiData = GetDataSafely(MonitorDpiInfoHelper.GetBasicDpi);
            var summary = new
            {
                highContrast = SystemInformation.HighContrast,
                dpi = dpiData,
                screens = screenData.Summary
            };

            var detailed = new
            {
                highContrast = SystemInformation.HighContrast,
                dpi = dpiData,
                screens = screenData.Detailed
            };

            return new PayloadData(summary, detailed);
        }

        private PayloadData GetScreens()
        {
            // The array is built once so both projections below read the same per-screen results,
            // in Screen.AllScreens order.
            var displays = Screen.AllScreens.Select(GetDisplay).ToArray();
            var summaries = displays.Select(x => x.Summary).ToArray();
            var detailed = displays.Select(x => x.Detailed).ToArray();
            return new PayloadData(summaries, detailed);
        }

        /// <summary>
        /// The summary keeps only the primary flag and the size. Position, colour depth, working
        /// area and the three per-monitor DPI kinds appear only in the detailed view, and each DPI
        /// is read through its own GetDataSafely call.
        /// </summary>
        private PayloadData GetDisplay(Screen screen)
        {
            var bounds = RectangleToObject(screen.Bounds);
            var primary = screen.Primary;
            var bitsPerPixel = screen.BitsPerPixel;
            var workingArea = RectangleToObject(screen.WorkingArea);
            var summary = new
            {
                primary = primary,
                bounds = bounds.Summary
            };
            var detailed = new
            {
                primary = primary,
                bitsPerPixel = bitsPerPixel,
                bounds = bounds.Detailed,
                workingArea = workingArea.Detailed,
                effectiveDpi = GetDataSafely(() => MonitorDpiInfoHelper.GetEffectiveDpi(screen)),
                angularDpi = GetDataSafely(() => MonitorDpiInfoHelper.GetAngularDpi(screen)),
                rawDpi = GetDataSafely(() => MonitorDpiInfoHelper.GetRawDpi(screen))
            };
            return new PayloadData(summary, detailed);
        }

        /// <summary>
        /// For a 1920x1080 screen at (1920,0), the summary is width 1920 and height 1080, and the
        /// detailed view adds x 1920 and y 0.
        /// </summary>
        private PayloadData RectangleToObject(Rectangle rectangle)
        {
            var detailed = new
            {
                x = rectangle.X,
                y = rectangle.Y,
                width = rectangle.Width,
                height = rectangle.Height
            };
            return new PayloadData(new { width = rectangle.Width, height = rectangle.Height }, detailed);
        }
    }
}
