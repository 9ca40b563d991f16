/*
 * Hosts interactive help whose content comes from InteractiveHelpSource. It wraps each display
 * request so that launched links go through ShowHelp, and any exception the request raises is
 * shown in a message box.
 */
using System;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Events;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.InteractiveHelp
{
  internal sealed class InteractiveHelpIcon : InteractiveHelpAnchor
  {
    public InteractiveHelpIcon()
    {
      this.HelpSource = (IHelpSource) new InteractiveHelpSource();
    }

    protected override void DisplayRequest(AnchorHelpRequest request)
    {
      // The wrapper copies the request's fields, so only link handling and error reporting change.
      InterceptedAnchorHelpRequest interceptedRequest = new InterceptedAnchorHelpRequest(request, new Action<Uri>(InteractiveHelpIcon.ShowHelp));
      interceptedRequest.ExceptionThrown += (_, arg) => this.OnException(arg.Value);
      base.DisplayRequest(interceptedRequest);
    }

    private void OnException(Exception exception)
    {
      MessageBox.Show(exception.ToString());
    }

    private static void ShowHelp(Uri uri)
    {
      // Links to any other host open as ordinary web pages, while links to this host name a help
      // topic.
      if (!string.Equals(uri.Host, "ih.helpvendor.example", StringComparison.InvariantCultureIgnoreCase))
      {
        WebPageUtils.ShowWebPage(uri.AbsoluteUri);
      }
      else
      {
        HelpContextId result;
        // The path without its leading slash must parse as a HelpContextId name or number, so
        // "/Foo" is tried as "Foo"; otherwise the user sees an invalid-URL message.
        if (Enum.TryParse<HelpContextId>(uri.AbsolutePath.Substring(1), out result))
        {
          HelpUtils.ShowHelpTopicByContextId(result);
        }
        else
        {
          MessageBox.Show(string.Format("Invalid help URL: {0}", uri), "Interactive Help");
        }
      }
    }
  }
}
