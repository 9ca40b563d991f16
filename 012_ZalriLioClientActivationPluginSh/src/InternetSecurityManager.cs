using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Windows.Forms;

namespace ZalriLio.Client.ActivationPluginShim.UI.Common
{
	[ComImport]
	[Guid("79eac9ee-baf9-11ce-8c82-00aa004ba90b")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IInternetSecurityManager
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		int SetSecuritySite([In] IntPtr pSite);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		int GetSecuritySite([Out] IntPtr pSite);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		int MapUrlToZone([In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, out uint pdwZone, uint dwFlags);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		uint GetSecurityId([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, [MarshalAs(UnmanagedType.LPArray)]byte[] pbSecurityId, ref uint pcbSecurityId, uint dwReserved);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		uint ProcessUrlAction([System.Runtime.InteropServices.In(), MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, uint dwAction, IntPtr pPolicy, uint cbPolicy, byte pContext, uint cbContext, uint dwFlags, uint dwReserved);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		int QueryCustomPolicy([System.Runtime.InteropServices.In(), MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref Guid guidKey, ref byte ppPolicy, ref uint pcbPolicy, ref byte pContext, uint cbContext, uint dwReserved);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		int SetZoneMapping(uint dwZone, [System.Runtime.InteropServices.In(), MarshalAs(UnmanagedType.LPWStr)] string lpszPattern, uint dwFlags);

		[MethodImpl(MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.I4)]
		int GetZoneMappings(uint dwZone, out IEnumString ppenumString, uint dwFlags);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
	public interface IServiceProvider
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
	}

	public class WebBrowserEx : WebBrowser
	{
		protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
		{
			return new FullyTrustedWebBrowserSite(this);
		}

		protected class FullyTrustedWebBrowserSite : WebBrowserSite, IInternetSecurityManager, IServiceProvider
		{
			private const int c_Ok = 0x00000000;
			private const uint c_DefaultAction = 0x800C0011;
			private const uint c_NoInterface = 0x80004002;

			private readonly IInternetSecurityManager m_InnerInternetSecurityManager;
			private readonly Guid m_ClsidSecurityManager = new Guid("7b8a2d94-0ac9-11d1-896c-00c04fb6bfc4");
			private readonly Guid m_InternetSecurityManagerGuid = new Guid("79eac9ee-baf9-11ce-8c82-00aa004ba90b");

			internal FullyTrustedWebBrowserSite(WebBrowser host)
				: base(host)
			{
				var unknown = Activator.CreateInstance(Type.GetTypeFromCLSID(m_ClsidSecurityManager));
				m_InnerInternetSecurityManager = unknown as IInternetSecurityManager;
			}

			#region IServiceProvider
			public uint QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
			{
				if (guidService == m_InternetSecurityManagerGuid && riid == m_InternetSecurityManagerGuid)
				{
					ppvObject = Marshal.GetComInterfaceForObject(this, typeof(IInternetSecurityManager));
					return c_Ok;
				}
				else
				{
					ppvObject = IntPtr.Zero;
					return c_NoInterface;
				}
			}
			#endregion

			#region IInternetSecurityManager
			public int SetSecuritySite(IntPtr pSite)
			{
				return c_Ok;
			}

			public int GetSecuritySite(IntPtr pSite)
			{
				return m_InnerInternetSecurityManager.GetSecuritySite(pSite);
			}

			public int MapUrlToZone(string pwszUrl, out uint pdwZone, uint dwFlags)
			{
				pdwZone = 2;      //URLZONE_TRUSTED
				return c_Ok;
			}


			public uint GetSecurityId(string pwszUrl, byte[] pbSecurityId, ref uint pcbSecurityId, uint dwReserved)
			{
				return c_DefaultAction;
			}

			public uint ProcessUrlAction(string pwszUrl, uint dwAction, IntPtr pPolicy, uint cbPolicy, byte pContext, uint cbContext, uint dwFlags, uint dwReserved)
			{
				Marshal.WriteInt32(pPolicy, c_Ok);
				return c_DefaultAction;
			}

			public int QueryCustomPolicy(string pwszUrl, ref Guid guidKey, ref byte ppPolicy, ref uint pcbPolicy, ref byte pContext, uint cbContext, uint dwReserved)
			{
				return m_InnerInternetSecurityManager.QueryCustomPolicy(pwszUrl, ref guidKey, ref ppPolicy, ref pcbPolicy, ref pContext, cbContext, dwReserved);
			}

			public int SetZoneMapping(uint dwZone, string lpszPattern, uint dwFlags)
			{
				return c_Ok;
			}

			public int GetZoneMappings(uint dwZone, out IEnumString ppenumString, uint dwFlags)
			{
				return m_InnerInternetSecurityManager.GetZoneMappings(dwZone, out ppenumString, dwFlags);
			}
			#endregion
		}
	}
}
