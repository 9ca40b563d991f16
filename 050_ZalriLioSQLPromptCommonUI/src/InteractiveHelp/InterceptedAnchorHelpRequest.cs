/*
 * A copy of an anchor help request that sends every launched URI to a supplied callback. It marks
 * the launch event handled so that the callback is the one that deals with the link.
 */
using System;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.InteractiveHelp
{
  internal sealed class InterceptedAnchorHelpRequest : AnchorHelpRequest
  {
    private readonly Action<Uri> _showHelp;

    public InterceptedAnchorHelpRequest(AnchorHelpRequest request, Action<Uri> showHelp)
      : base(request.HelpSource, request.RequestedId, request.Control, request.Image, request.BackColor)
    {
      this._showHelp = showHelp;
    }

    public override void DoUriLaunched(UriLaunchedEventArgs args)
    {
      this._showHelp(args.Uri);
      args.Handled = true;
    }
  }
}
