/*
 * Maps notification types to the colour and icon used to style notification controls.
 */
using System;
using System.Drawing;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.HoneycombStyling
{
    public static class HoneycombStyle
    {
        public static Color GetColor(HoneycombNotificationType notificationType)
        {
            switch (notificationType)
            {
                case HoneycombNotificationType.Error:
                    return HoneycombColors.Red4;
                case HoneycombNotificationType.Info:
                    return HoneycombColors.Blue4;
                case HoneycombNotificationType.Success:
                    return HoneycombColors.Green4;
                case HoneycombNotificationType.Warning:
                    return HoneycombColors.Yellow4;
                // Unknown types fall back to gray rather than failing.
                default:
                    return HoneycombColors.Gray4;
            }
        }
        public static Image GetImage(HoneycombNotificationType notificationType)
        {
            switch (notificationType)
            {
                case HoneycombNotificationType.Error:
                    return UiArtwork.honeycomb_error;
                case HoneycombNotificationType.Info:
                    return UiArtwork.honeycomb_info;
                case HoneycombNotificationType.Success:
                    return UiArtwork.honeycomb_success;
                case HoneycombNotificationType.Warning:
                    return UiArtwork.honeycomb_warning;
                // Unlike GetColor, there is no fallback image, so an unhandled type throws. A
                // control that calls this from its constructor with such a type cannot be created,
                // so a new type needs a case here first.
                default:
                    throw new NotSupportedException("Unsupported notification type: " + notificationType);
            }
        }
    }
}
