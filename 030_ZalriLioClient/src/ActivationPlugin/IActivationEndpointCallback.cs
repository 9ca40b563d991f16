using System.ServiceModel;
using ZalriLio.Client.ActivationPlugin.Shared;

namespace ZalriLio.Client.ActivationPlugin
{
    /// <summary>
    /// The calls the Activation plugin makes back to a registered program.
    /// </summary>
    public interface IActivationEndpointCallback
    {
        /// <summary>
        /// The program's licence changed; one-way, so the plugin does not wait for the program.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void LicenceChanged(ActivationInformation activationInformation);
    }
}
