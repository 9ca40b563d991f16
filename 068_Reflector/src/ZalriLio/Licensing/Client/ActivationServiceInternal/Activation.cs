using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using App.Resources;
using App.WebServices.Events;

namespace ZalriLio.Licensing.Client.ActivationServiceInternal;

[GeneratedCode("System.Web.Services", "2.0.50727.4927")]
[WebServiceBinding(Name = "ActivationSoap", Namespace = "http://activation.example/webservices/ActivationServer")]
public class Activation : SoapHttpClientProtocol
{
    private SendOrPostCallback? getSerialCreatedOperationCompleted;

    private SendOrPostCallback? getSupportExpiryOperationCompleted;

    private SendOrPostCallback? getActivationsRemainingOperationCompleted;

    private SendOrPostCallback? activateLicenceOperationCompleted;

    private SendOrPostCallback? deactivateLicenceOperationCompleted;

    private bool credentialsSetExplicitly;

    private GetSerialCreatedCompletedEventHandler? getSerialCreatedHandler;

    private GetSupportExpiryCompletedEventHandler? getSupportExpiryHandler;

    private GetActivationsRemainingCompletedEventHandler? getActivationsRemainingHandler;

    private ActivateLicenceCompletedEventHandler? activateLicenceHandler;

    private DeactivateLicenceCompletedEventHandler? deactivateLicenceHandler;

    public new string Url
    {
        get
        {
            return base.Url;
        }
        set
        {
            if (IsLocalUrl(base.Url) && !credentialsSetExplicitly && !IsLocalUrl(value))
            {
                base.UseDefaultCredentials = false;
            }

            base.Url = value;
        }
    }

    public new bool UseDefaultCredentials
    {
        get { return base.UseDefaultCredentials; }
        set
        {
            base.UseDefaultCredentials = value;
            credentialsSetExplicitly = true;
        }
    }

    public event GetSerialCreatedCompletedEventHandler? GetSerialCreatedCompleted
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            getSerialCreatedHandler = (GetSerialCreatedCompletedEventHandler?)Delegate.Combine(getSerialCreatedHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            getSerialCreatedHandler = (GetSerialCreatedCompletedEventHandler?)Delegate.Remove(getSerialCreatedHandler, value);
        }
    }

    public event GetSupportExpiryCompletedEventHandler? GetSupportExpiryCompleted
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            getSupportExpiryHandler = (GetSupportExpiryCompletedEventHandler?)Delegate.Combine(getSupportExpiryHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            getSupportExpiryHandler = (GetSupportExpiryCompletedEventHandler?)Delegate.Remove(getSupportExpiryHandler, value);
        }
    }

    public event GetActivationsRemainingCompletedEventHandler? GetActivationsRemainingCompleted
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            getActivationsRemainingHandler = (GetActivationsRemainingCompletedEventHandler?)Delegate.Combine(getActivationsRemainingHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            getActivationsRemainingHandler = (GetActivationsRemainingCompletedEventHandler?)Delegate.Remove(getActivationsRemainingHandler, value);
        }
    }

    public event ActivateLicenceCompletedEventHandler? ActivateLicenceCompleted
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            activateLicenceHandler = (ActivateLicenceCompletedEventHandler?)Delegate.Combine(activateLicenceHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            activateLicenceHandler = (ActivateLicenceCompletedEventHandler?)Delegate.Remove(activateLicenceHandler, value);
        }
    }

    public event DeactivateLicenceCompletedEventHandler? DeactivateLicenceCompleted
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            deactivateLicenceHandler = (DeactivateLicenceCompletedEventHandler?)Delegate.Combine(deactivateLicenceHandler, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            deactivateLicenceHandler = (DeactivateLicenceCompletedEventHandler?)Delegate.Remove(deactivateLicenceHandler, value);
        }
    }

    public Activation()
    {
        Url = (string)StringTable2.bxk();
        if (IsLocalUrl(Url))
        {
            UseDefaultCredentials = true;
            credentialsSetExplicitly = false;
        }
        else
        {
            credentialsSetExplicitly = true;
        }
    }

    [SoapDocumentMethod("http://activation.example/webservices/ActivationServer/GetSerialCreated", RequestNamespace = "http://activation.example/webservices/ActivationServer", ResponseNamespace = "http://activation.example/webservices/ActivationServer", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public DateTime GetSerialCreated(string serialNumber, int productCode)
    {
        object[] array = Invoke((string)StringTable2.bxj(), new object[2] { serialNumber, productCode });
        return (DateTime)array[0];
    }

    public void GetSerialCreatedAsync(string serialNumber, int productCode)
    {
        GetSerialCreatedAsync(serialNumber, productCode, null);
    }

    public void GetSerialCreatedAsync(string serialNumber, int productCode, object? userState)
    {
        if (getSerialCreatedOperationCompleted == null)
        {
            getSerialCreatedOperationCompleted = OnGetSerialCreatedCompleted;
        }

        InvokeAsync((string)StringTable2.bxj(), new object[2] { serialNumber, productCode }, getSerialCreatedOperationCompleted, userState);
    }

    private void OnGetSerialCreatedCompleted(object? arg)
    {
        if (getSerialCreatedHandler != null)
        {
            var invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg!;
            getSerialCreatedHandler(this, new WebServiceCallCompletedArgs6(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://activation.example/webservices/ActivationServer/GetSupportExpiry", RequestNamespace = "http://activation.example/webservices/ActivationServer", ResponseNamespace = "http://activation.example/webservices/ActivationServer", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public DateTime GetSupportExpiry(string serialNumber)
    {
        object[] array = Invoke((string)StringTable2.bxi(), new object[1] { serialNumber });
        return (DateTime)array[0];
    }

    public void GetSupportExpiryAsync(string serialNumber)
    {
        GetSupportExpiryAsync(serialNumber, null);
    }

    public void GetSupportExpiryAsync(string serialNumber, object? userState)
    {
        if (getSupportExpiryOperationCompleted == null)
        {
            getSupportExpiryOperationCompleted = OnGetSupportExpiryCompleted;
        }

        InvokeAsync((string)StringTable2.bxi(), new object[1] { serialNumber }, getSupportExpiryOperationCompleted, userState);
    }

    private void OnGetSupportExpiryCompleted(object? arg)
    {
        if (getSupportExpiryHandler != null)
        {
            var invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg!;
            getSupportExpiryHandler(this, new WebServiceCallCompletedArgs5(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://activation.example/webservices/ActivationServer/GetActivationsRemaining", RequestNamespace = "http://activation.example/webservices/ActivationServer", ResponseNamespace = "http://activation.example/webservices/ActivationServer", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public int GetActivationsRemaining(string serialNumber, int productCode)
    {
        object[] array = Invoke((string)StringTable2.bxh(), new object[2] { serialNumber, productCode });
        return (int)array[0];
    }

    public void GetActivationsRemainingAsync(string serialNumber, int productCode)
    {
        GetActivationsRemainingAsync(serialNumber, productCode, null);
    }

    public void GetActivationsRemainingAsync(string serialNumber, int productCode, object? userState)
    {
        if (getActivationsRemainingOperationCompleted == null)
        {
            getActivationsRemainingOperationCompleted = OnGetActivationsRemainingCompleted;
        }

        InvokeAsync((string)StringTable2.bxh(), new object[2] { serialNumber, productCode }, getActivationsRemainingOperationCompleted, userState);
    }

    private void OnGetActivationsRemainingCompleted(object? arg)
    {
        if (getActivationsRemainingHandler != null)
        {
            var invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg!;
            getActivationsRemainingHandler(this, new WebServiceCallCompletedArgs4(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://activation.example/webservices/ActivationServer/ActivateLicence", RequestNamespace = "http://activation.example/webservices/ActivationServer", ResponseNamespace = "http://activation.example/webservices/ActivationServer", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public bool ActivateLicence(string activationRequest, out string? activationResponse, out string? errorMessage)
    {
        object[] array = Invoke((string)StringTable2.bxg(), new object[1] { activationRequest });
        activationResponse = (string?)array[1];
        errorMessage = (string?)array[2];
        return (bool)array[0];
    }

    public void ActivateLicenceAsync(string activationRequest)
    {
        ActivateLicenceAsync(activationRequest, null);
    }

    public void ActivateLicenceAsync(string activationRequest, object? userState)
    {
        if (activateLicenceOperationCompleted == null)
        {
            activateLicenceOperationCompleted = OnActivateLicenceCompleted;
        }

        InvokeAsync((string)StringTable2.bxg(), new object[1] { activationRequest }, activateLicenceOperationCompleted, userState);
    }

    private void OnActivateLicenceCompleted(object? arg)
    {
        if (activateLicenceHandler != null)
        {
            var invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg!;
            activateLicenceHandler(this, new WebServiceCallCompletedArgs3(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://activation.example/webservices/ActivationServer/DeactivateLicence", RequestNamespace = "http://activation.example/webservices/ActivationServer", ResponseNamespace = "http://activation.example/webservices/ActivationServer", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public bool DeactivateLicence(string deactivationRequest, out string? errorMessage)
    {
        object[] array = Invoke((string)StringTable2.bxf(), new object[1] { deactivationRequest });
        errorMessage = (string?)array[1];
        return (bool)array[0];
    }

    public void DeactivateLicenceAsync(string deactivationRequest)
    {
        DeactivateLicenceAsync(deactivationRequest, null);
    }

    public void DeactivateLicenceAsync(string deactivationRequest, object? userState)
    {
        if (deactivateLicenceOperationCompleted == null)
        {
            deactivateLicenceOperationCompleted = OnDeactivateLicenceCompleted;
        }

        InvokeAsync((string)StringTable2.bxf(), new object[1] { deactivationRequest }, deactivateLicenceOperationCompleted, userState);
    }

    private void OnDeactivateLicenceCompleted(object? arg)
    {
        if (deactivateLicenceHandler != null)
        {
            var invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg!;
            deactivateLicenceHandler(this, new WebServiceCallCompletedArgs2(invokeCompletedEventArgs.Results, invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
        }
    }

    public new void CancelAsync(object? userState)
    {
        base.CancelAsync(userState);
    }

    private bool IsLocalUrl(string? url)
    {
        if (url != null && url != string.Empty)
        {
            var uri = new Uri(url);
            if (uri.Port >= 1024 && string.Compare(uri.Host, (string)StringTable2.TextAt124342Len18(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        return false;
    }
}
