using System.ServiceModel;
using ZalriLio.Client.ActivationPlugin.Shared;
using ZalriLio.Client.Plugins.Common;
using ZalriLio.Ipc.Rpc;

namespace ZalriLio.Client.ActivationPlugin
{
	/// <summary>
	/// ###Activation/client interface
	/// 
	/// This interface describes the methods by which the tray app will interact with the
	/// Activation plugin.
	/// 
	/// The IBasePluginEndpoint interface describes how the updater will
	/// interact with the Activation plugin.
	/// </summary>
	[ServiceContract(
		Name = "ActivationContract",
		Namespace = "http://www.vendor.example",
		SessionMode = SessionMode.Required,
		CallbackContract = typeof(IActivationEndpointCallback))]
	public interface IActivationEndpoint : IBasePluginEndpoint
	{
		/// <summary>
		/// Tells the plugin about the apps it will be activating. Should be called once at
		/// plugin startup, before any other method. Should not be called again by the same
		/// client program unless it restarts.
		/// N.B. This method must be passed the ActivationCallback in the current context
		/// for the plugin to be able to call back at the appropriate point.
		/// </summary>
		/// <param name="registration">Activatable app information</param>
		[OperationContract(IsInitiating = true, IsTerminating = false)]
		object RegisterWithZalrilioClient(AppRegistrationRequest registration);

		/// <summary>
		/// Called by a client and sets its App Id to null, as if the call to
		/// <see cref="RegisterWithZalrilioClient" /> had never been made.
		/// </summary>
		/// <returns>Null</returns>
		[OperationContract(IsInitiating = false, IsTerminating = true)]
		[RpcFailFast]
		[RpcAsynchronous]
		object UnregisterWithZalrilioClient();

		/// <summary>
		/// The current activated licence for this app.
		/// </summary>
		/// <returns>The current licence for the app.</returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		ActivationInformation GetCurrentLicence();

		/// <summary>
		/// The information about the users authorization.
		/// </summary>
		/// <returns>The authorization information for the app.</returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		AuthorizationInformation GetAuthorizationInformation();

		/// <summary>
		/// Form the point of view of the GUI, this call is synchronous. From the point of
		/// view of activation server, it is asynchronous. The GUI should call
		/// GetCurrentLicence to get the current licence status.
		/// </summary>
		/// <param name="activationRequest">Activation information.</param>
		/// <returns>The result of the activation.</returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		ActivationInformation Activate(ActivationRequest activationRequest);

		/// <summary>
		/// Form the point of view of the GUI, this call is synchronous. From the point of
		/// view of activation server, it is asynchronous. Before this call the GUI should
		/// call GetCurrentLicence to get the users current licence before attempting to
		/// deactivate. The GUI should then call GetCurrentLicence to get the current licence
		/// status.
		/// </summary>
		/// <returns>The result of the activation.</returns>
		[OperationContract(IsInitiating = false, IsTerminating = false)]
		ActivationInformation Deactivate();
	}
}
