using System;
using System.Runtime.Serialization;
using Zalrilio.Client.Common.Domain;

namespace ZalriLio.Client.ActivationPlugin.Shared
{
    /// <summary>
    /// What a program tells the activation client when it registers: its product and where it
    /// runs.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example")]
    public class AppRegistrationRequest
    {
        [DataMember]
        public ProductInformation Product { get; set; }

        [DataMember]
        public RegistrationInformation Registration { get; set; }
    }

    /// <summary>
    /// A request to activate the registered product with a serial number.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example")]
    public class ActivationRequest
    {
        [DataMember]
        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// The licence state of the registered product as the activation client sees it.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example")]
    public class ActivationInformation
    {
        [DataMember]
        public LicenceState LicenceState { get; set; }

        [DataMember]
        public string LicenceStateDescription { get; set; }

        [DataMember]
        public DateTime? Expiry { get; set; }
    }

    /// <summary>
    /// Whether the signed-in user is authorized to use the registered product.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example")]
    public class AuthorizationInformation
    {
        [DataMember]
        public bool IsAuthorized { get; set; }

        [DataMember]
        public string UserName { get; set; }
    }
}
