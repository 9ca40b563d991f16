/*
 * Activation proxy that turns off keep-alive and the Expect: 100-continue handshake on each HTTP
 * request it creates.
 */
using System;
using System.Net;
using App.WebServices.Events;
using App.Resources;

namespace ZalriLio.Licensing.Client.WebService;

public class Activation : ActivationServiceInternal.Activation
{
    protected override WebRequest GetWebRequest(Uri uri)
    {
        // The cast assumes an HTTP or HTTPS URL; any other scheme throws InvalidCastException.
        var httpWebRequest = (HttpWebRequest)base.GetWebRequest(uri);
        httpWebRequest.KeepAlive = false;
        httpWebRequest.ServicePoint.Expect100Continue = false;
        return httpWebRequest;
    }

    public Activation()
    {
    }
}
