/*
 * Defines a notification variant whose default look comes from a theme style keyed to its own
 * type.
 */
namespace ZalriLio.Honeycomb.Wpf.Controls.BlockNotifications
{
    using System.Windows;

    public class InfoBlockNotification : BlockNotificationBase
    {
        static InfoBlockNotification()
        {
            // Skipping this override leaves the inherited style key in place, so the base
            // control's style would apply.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (InfoBlockNotification),
                                                     new FrameworkPropertyMetadata(typeof (InfoBlockNotification)));
        }
    }
}
