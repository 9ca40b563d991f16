using System;

namespace ZalriLio.Client.ActivationPluginShim.UI.Common
{
	public interface IGraphicsInspector : IDisposable
	{
		float GetHorizontalDpi();

		float GetVerticalDpi();

		float GetHorizontalDpiAwareScaling();

		float GetVerticalDpiAwareScaling();
	}
}
