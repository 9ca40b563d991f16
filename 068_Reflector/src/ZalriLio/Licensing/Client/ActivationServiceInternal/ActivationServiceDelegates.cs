using System.CodeDom.Compiler;
using App.WebServices.Events;

namespace ZalriLio.Licensing.Client.ActivationServiceInternal
{
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void ActivateLicenceCompletedEventHandler(object sender, WebServiceCallCompletedArgs3 e);

    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void DeactivateLicenceCompletedEventHandler(object sender, WebServiceCallCompletedArgs2 e);

    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetActivationsRemainingCompletedEventHandler(object sender, WebServiceCallCompletedArgs4 e);

    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetSerialCreatedCompletedEventHandler(object sender, WebServiceCallCompletedArgs6 e);

    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetSupportExpiryCompletedEventHandler(object sender, WebServiceCallCompletedArgs5 e);
}
