/*
 * Defines a notification variant whose default look comes from a theme style keyed to its own
 * type.
 */
namespace ZalriLio.Honeycomb.Wpf.Controls.BlockNotifications
{
    using System.Windows;

    public class SuccessBlockNotification : BlockNotificationBase
    {
        static SuccessBlockNotification()
        {
            // Without this override, WPF would look up the base class's default style instead of
            // this type's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (SuccessBlockNotification),
                                                     new FrameworkPropertyMetadata(typeof (SuccessBlockNotification)));
        }
    }
}
