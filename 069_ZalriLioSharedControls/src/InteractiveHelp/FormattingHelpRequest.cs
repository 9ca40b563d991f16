/*
 * Holds the display settings for one help request (font, default window size and title) and turns
 * its help text into RTF, HTML or plain-text help. GetFormattedHelp chooses the form by looking at
 * the text itself. For HTML help it hands over ImageSourceDelegate, which looks up images in the
 * help source. Link launches are passed on to listeners through DoUriLaunched.
 */
using System;
using System.Drawing;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public class FormattingHelpRequest : HelpRequest
    {
        public event EventHandler<UriLaunchedEventArgs> UriLaunched;

        public FormattingHelpRequest(IHelpSource helpObjectSource, string requestedID)
            : base(helpObjectSource, requestedID)
        {
        }

        private Font m_Font;
        public Font Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        private Size m_DefaultSize;
        public Size DefaultSize
        {
            get { return m_DefaultSize; }
            set { m_DefaultSize = value; }
        }

        private string m_DefaultTitle;
        public string DefaultTitle
        {
            get { return m_DefaultTitle; }
            set { m_DefaultTitle = value; }
        }

        public virtual void DoUriLaunched(UriLaunchedEventArgs args)
        {
            // The handler is copied to a local first, so a subscriber that detaches between the
            // null check and the call cannot cause a null invocation.
            EventHandler<UriLaunchedEventArgs> tmp = UriLaunched;
            if (tmp != null) tmp(this, args);
        }

        internal virtual FormattedHelp GetFormattedHelp()
        {
            string help = Help;
            // Null or empty help is replaced by a not-found message built from RequestedId, so the
            // checks below never see null.
            if (string.IsNullOrEmpty(help))
                help = string.Format(Resources.InteractiveHelpIdNotFound, RequestedId);

            // The RTF prefix is checked first, so RTF text that happens to contain "<html" still
            // becomes RtfHelp; any other text falls through to TextHelp, the only form that uses
            // Font.
            if (help.StartsWith(@"{\rtf"))
            {
                return new RtfHelp(help, DefaultTitle, DefaultSize);
            }
            else if (help.Contains(@"<html"))
            {
                return new HtmlHelp(help, ImageSourceDelegate, DefaultTitle, DefaultSize);
            }
            else
            {
                return new TextHelp(help, DefaultTitle, DefaultSize, Font);
            }
        }

        internal Image ImageSourceDelegate(string imageID)
        {
            // If the help source returns null for the id, a fixed error image is used instead.
            return HelpSource.GetObject<Image>(imageID) ?? Resources.document_error;
        }
    }
}
