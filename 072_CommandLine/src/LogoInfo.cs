/*
 * Plain value holder for a logo image, its text fields and visibility.
 */
using System.Drawing;

internal struct LogoInfo
{
    internal Image Logo;

    internal string Title;

    internal string Subtitle;

    internal string Notes;

    internal string Footer;

    internal bool IsVisible;
}
