/*
 * Defines a notification variant whose default look comes from a theme style keyed to its own
 * type.
 */
namespace ZalriLio.Honeycomb.Wpf.Controls.BlockNotifications
{
    using System.Windows;

    public class WarningBlockNotification : BlockNotificationBase
    {
        static WarningBlockNotification()
        {
            // This override makes WPF resolve this type's default style rather than the one
            // inherited from the base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (WarningBlockNotification),
                                                     new FrameworkPropertyMetadata(typeof (WarningBlockNotification)));
        }
    }
}
