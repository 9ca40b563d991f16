namespace ZalriLio.Client.ActivationPluginShim.UI.Common
{
	public interface IBrowserCallback
	{
		void OnError(string errorMessage);

		void OnWarn(string message);

		void OnInfo(string message);

		void OnDebug(string message);
	}
}
