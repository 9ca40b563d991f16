namespace ZalriLio.Shared.Controls
{
    using System.Drawing;

    /// <summary>
    /// The typed resources of the shared controls: texts from Resources.resx, and the help images,
    /// blank placeholders.
    /// </summary>
    public static partial class Resources
    {
        /// <summary>{0} is the help id that was asked for.</summary>
        internal static string InteractiveHelpIdNotFound
        {
            get { return Get("InteractiveHelpIdNotFound"); }
        }

        /// <summary>{0} is the address, {1} the error.</summary>
        internal static string UnableToDisplayHelp
        {
            get { return Get("UnableToDisplayHelp"); }
        }

        internal static string UnableToDisplayHelpTitle
        {
            get { return Get("UnableToDisplayHelpTitle"); }
        }

        /// <summary>{0} is the link, {1} the error.</summary>
        internal static string UnableToFollowRtfLink
        {
            get { return Get("UnableToFollowRtfLink"); }
        }

        /// <summary>{0} is the link.</summary>
        internal static string UnableToFollowHelpRtfLinkTitle
        {
            get { return Get("UnableToFollowHelpRtfLinkTitle"); }
        }

        internal static Image QuestionMark16
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Image document_error
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
