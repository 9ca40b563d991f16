/*
 * Defines a notification variant whose default look comes from a theme style keyed to its own
 * type.
 */
namespace ZalriLio.Honeycomb.Wpf.Controls.BlockNotifications
{
    using System.Windows;

    public class FailBlockNotification : BlockNotificationBase
    {
        static FailBlockNotification()
        {
            // Without this override, WPF would keep the inherited style key and reuse the base
            // control's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (FailBlockNotification),
                                                     new FrameworkPropertyMetadata(typeof (FailBlockNotification)));
        }
    }
}
