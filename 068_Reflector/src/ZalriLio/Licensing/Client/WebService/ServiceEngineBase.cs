/*
 * Template for one call to the activation web service. The constructor reads the service URL and
 * timeout from the LocalMachine registry and assigns a fresh GUID session id. ExecuteRequest
 * builds an Activation proxy from those settings and hands it to the subclass's WebServiceCall. If
 * that call fails, it passes the error text to ThrowFailure, then passes the response text to
 * ProcessResult.
 */
using System;
using System.Net;
using Microsoft.Win32;
using App.Licensing.Activation2;
using App.WebServices.Events;
using App.Resources;
using ZalriLio.Licensing.Client.Providers;

namespace ZalriLio.Licensing.Client.WebService;

public abstract class ServiceEngineBase<T>
{
    private LicenceEngineBase engine;

    private string? serviceUrl;

    private int serviceTimeout;

    private string? sessionId;

    public LicenceEngineBase LicenceEngine => engine;

    protected ServiceEngineBase(LicenceEngineBase licenceEngine, IRegistryProvider regProvider)
    {
        SetLicenceEngine(licenceEngine);
        LoadSettings(regProvider);
        SetSessionId(Guid.NewGuid().ToString());
    }

    /// <summary>
    /// Only engines that also implement ILicenceService are accepted, because the registry provider
    /// comes from that interface; any other engine causes an ArgumentException.
    /// </summary>
    protected ServiceEngineBase(LicenceEngineBase licenceEngine)
    {
        if (licenceEngine is ILicenceService service)
        {
            LoadSettings(service.GetRegistryProvider());
            SetLicenceEngine(licenceEngine);
            SetSessionId(Guid.NewGuid().ToString());
            return;
        }

        throw new ArgumentException((string?)StringTable2.bxe());
    }

    protected void SetLicenceEngine(LicenceEngineBase licenceEngine)
    {
        engine = licenceEngine;
    }

    public string? GetRegistryValueName()
    {
        return serviceUrl;
    }

    protected void SetRegistryValueName(string? urlString)
    {
        serviceUrl = urlString;
    }

    public int GetProductCode()
    {
        return serviceTimeout;
    }

    protected void SetProductCode(int webServiceTimeout)
    {
        serviceTimeout = webServiceTimeout;
    }

    public string? GetSessionId()
    {
        return sessionId;
    }

    public void SetSessionId(string? value)
    {
        sessionId = value;
    }

    private void LoadSettings(IRegistryProvider regProvider)
    {
        var path = RegistryKeyHelper.smethod_3(RegistryHive.LocalMachine, regProvider);
        // A missing URL value falls back to LicenceFileFilter.string_3.
        SetRegistryValueName((string?)regProvider.GetValue(RegistryHive.LocalMachine, path, LicenceFileFilter.string_2) ?? LicenceFileFilter.string_3);
        // The stored value must be a boxed int; a string registry value makes this cast throw.
        SetProductCode((int)(regProvider.GetValue(RegistryHive.LocalMachine, path, LicenceFileFilter.string_4) ?? (object)LicenceFileFilter.int_0));
    }

    protected abstract bool WebServiceCall(Activation activation, ref bool serverError, out string? errorMessage, out string? response);

    protected abstract T ProcessResult(string? response);

    protected abstract void ThrowFailure(bool serverError, string? errorMessage);

    public T ExecuteRequest()
    {
        var activation = new Activation();
        string? text;
        // text receives the error message and text2 the response; text2 starts as an empty string,
        // so ProcessResult gets "" if WebServiceCall never assigns it.
        string? text2 = "";
        var flag = false;
        var serverError = false;
        try
        {
            activation.Url = GetRegistryValueName();
            // SoapHttpClientProtocol.Timeout is in milliseconds.
            activation.Timeout = GetProductCode();
            activation.Proxy = WebRequest.GetSystemWebProxy();
            activation.Proxy.Credentials = CredentialCache.DefaultCredentials;
            flag = WebServiceCall(activation, ref serverError, out text, out text2);
        }
        catch (UriFormatException)
        {
            // flag is still false after either catch, so the captured message goes to
            // ThrowFailure; exceptions of any other type propagate out of ExecuteRequest.
            text = ServiceMessages.ConnectFailureMessage;
        }
        catch (WebException ex)
        {
            if (ex.Status == WebExceptionStatus.ConnectFailure)
            {
                text = ServiceMessages.ConnectFailureMessage;
            }
            else
            {
                text = ex.Message;
            }
        }

        if (!flag)
        {
            // serverError stays false unless WebServiceCall set it before returning.
            ThrowFailure(serverError, text);
        }

        return ProcessResult(text2);
    }
}
