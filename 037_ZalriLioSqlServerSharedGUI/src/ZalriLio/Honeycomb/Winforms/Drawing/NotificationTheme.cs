using System.Drawing;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.Honeycomb.Winforms.Drawing
{
    /// <summary>
    /// The colours and pictures a notification bar takes for one kind of notification.
    /// </summary>
    public class NotificationTheme
    {
        public static readonly NotificationTheme Information = new NotificationTheme(HoneycombColors.Gray7,
            HoneycombColors.Blue1, HoneycombImage.icon_16_info_circle, Hue.Blue);

        public static readonly NotificationTheme Warning = new NotificationTheme(HoneycombColors.Gray7,
            HoneycombColors.Yellow1, HoneycombImage.warning_16x16, Hue.Orange);

        private NotificationTheme(Color foreColor, Color backColor, HoneycombImage notificationImage, Hue hue)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            NotificationImage = HoneycombImageCache.GetImage(notificationImage, hue);
            CloseImage = HoneycombImageCache.GetImage(HoneycombImage.cross_16x16, Hue.Gray);
        }

        public Color ForeColor { get; }
        public Color BackColor { get; }
        public Image NotificationImage { get; }
        public Image CloseImage { get; }
    }
}
