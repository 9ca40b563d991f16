/*
 * Hosts ParameterInjectionController over .NET Remoting on a TCP channel. The port comes from the
 * "UI Communications Port" setting and defaults to 8084. Start builds and registers the channel
 * and the service, and Dispose unregisters the channel.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.UI;

internal class ParameterHostListener : IDisposable
{
	TcpChannel _TcpChannel;


	public void Start()
	{
		try
		{
			int port = int.Parse(ProfilerUtilities.ReadSetting("UI Communications Port", 8084).ToString());
			Logger.WriteLine("PARAMHOST - Listening on port {0}", port);

			// Create a new TCP Channel
			System.Collections.IDictionary properties = new System.Collections.Hashtable();
			properties.Add("port", port);
			properties.Add("name", "UIParamChannel");

			System.Collections.IDictionary format = new System.Collections.Hashtable();
			// Low limits which types the binary formatter will deserialize from incoming calls.
			format.Add("typeFilterLevel", "Low");

			BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider(format, null);

			// Build the channel with all the settings
			_TcpChannel = new TcpChannel(properties, null, serverSinkProvider);

			// Register the channel with the runtime services
			ChannelServices.RegisterChannel(_TcpChannel, true);

			// SingleCall creates a new controller instance for every incoming call.
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(ParameterInjectionController), "ZalriLio.Profiler.UI.ParameterInjectionController", WellKnownObjectMode.SingleCall);
			
			Logger.WriteLine("PARAMHOST - Listening on port {0}, channel registered", port);
		}
		catch (Exception e)
		{
			// Failures are logged and not rethrown, so Start returns normally even when setup
			// fails.
			Logger.WriteLine("PARAMHOST - Listener throw exception {0}", e.Message);
		}
	}

	public void Dispose()
	{
		Logger.WriteLine("PARAMHOST - Disposing of channel");
		// Clearing the field means a repeated Dispose, or one without Start, does nothing.
		if (_TcpChannel != null)
		{
			ChannelServices.UnregisterChannel(_TcpChannel);
			_TcpChannel = null;
		}
	}
}
