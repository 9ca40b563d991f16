using System;
using System.Drawing;

namespace ZalriLio.Client.ActivationPluginShim.UI.Common
{
	public sealed class GraphicsInspector : IGraphicsInspector
	{
		private const float c_DefaultDpi = 96f;

		private readonly Graphics m_Graphics;

		public static float GetHorizontalDpiAwareScaling(Graphics graphics)
		{
			if (graphics == null)
			{
				throw new ArgumentNullException("graphics");
			}

			return GetDpiScale(graphics.DpiX);
		}

		public static float GetVerticalDpiAwareScaling(Graphics graphics)
		{
			if (graphics == null)
			{
				throw new ArgumentNullException("graphics");
			}

			return GetDpiScale(graphics.DpiY);
		}

		public GraphicsInspector()
		{
			m_Graphics = Graphics.FromHwnd(IntPtr.Zero);
		}

		void IDisposable.Dispose()
		{
			if (null != m_Graphics)
			{
				m_Graphics.Dispose();
			}
		}

		public float GetHorizontalDpi()
		{
			return m_Graphics.DpiX;
		}

		public float GetVerticalDpi()
		{
			return m_Graphics.DpiY;
		}

		public float GetHorizontalDpiAwareScaling()
		{
			return GetDpiScale(GetHorizontalDpi());
		}

		public float GetVerticalDpiAwareScaling()
		{
			return GetDpiScale(GetVerticalDpi());
		}

		private static float GetDpiScale(float currentDpi)
		{
			return (currentDpi / c_DefaultDpi);
		}
	}
}
