using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.CommonVS;
using ZalriLio.SQLPrompt.CommonVS.Editor;
using FontManager = ZalriLio.SQLPrompt.CommonUI.FontManager;
using UIOptions = ZalriLio.SqlPrompt.Options.UI.UIOptions;

namespace ZalriLio.SQLPrompt.SSMSUI
{
	/// <summary>
	/// The object for implementing an Add-in.
	/// </summary>
	[Guid("d9f80930-2254-11db-a98b-0800200c9a66")]
	[ComVisible(true)]
	[ProgId("ZalriLio.SQLPrompt.SSMSUI")]
	public class Connect : BaseConnect
	{
		public override Guid FontAndColorCategory
		{
			get
			{
				return Guids.FontAndColorCategoryStandardTextEditor;
			}
		}

		public Connect() : base(typeof(Connect))
		{
		}

		public override bool IsSqlEditor(Guid langGuid)
		{
			return langGuid.Equals(Guids.SQLLanguageGUID) || langGuid.Equals(Guids.SQL2008LanguageGUID) || langGuid.Equals(Guids.SQLMobileLanguageGUID);
		}

		public override VSEditorWindow CreateVSEditorWindow(IVsTextView textView, Executer taskExecuter, UIThreadInvoker uiThreadInvoker, FontManager fontManager, EngineOptions engineOptions, LayoutOptions layoutOptions, UIOptions uiOptions, VSMainWindow vsMainWindow)
		{
			return new ConnectedEditorWindow(textView, taskExecuter, uiThreadInvoker, fontManager, engineOptions, layoutOptions, uiOptions, vsMainWindow);
		}

		[ComRegisterFunction]
		public static void RegisterFunction(Type t)
		{
			string progID = ProgID(t);
			if (progID == null) return;
			RegistryHelper("Software\\Microsoft\\Microsoft SQL Server\\90\\Tools\\Shell", progID);
			RegistryHelper("Software\\Microsoft\\Microsoft SQL Server\\100\\Tools\\Shell", progID);
			RegistryHelper("Software\\Microsoft\\Microsoft SQL Server\\90\\Tools\\ShellSEM", progID);
		}

		static void RegistryHelper(string hklmKey, string progID)
		{
			if (hklmKey == null)
				throw new ArgumentNullException("hklmKey");

			if (progID == null)
				throw new ArgumentNullException("progID");

			var microsoftSQLServerKey = Registry.LocalMachine.OpenSubKey(hklmKey, true);

			if (microsoftSQLServerKey == null) return;

			// The registration goes under AddIns\<ProgID>
			var addinKey = microsoftSQLServerKey.CreateSubKey("AddIns\\" + progID);
			var preloadKey = microsoftSQLServerKey.CreateSubKey("PreloadAddInState");

			if (addinKey != null)
			{

				var thisAssembly = Assembly.GetExecutingAssembly();
				var modules = thisAssembly.GetModules();
				string satelliteDllPath = string.Empty;

				if (modules.Length >= 0)
				{
					satelliteDllPath = Path.GetDirectoryName(modules[0].FullyQualifiedName);
				}

				addinKey.SetValue("FriendlyName", Registration.GetFriendlyName());
				addinKey.SetValue("Description", Registration.Description);
				addinKey.SetValue("LoadBehavior", 1, RegistryValueKind.DWord);
				addinKey.SetValue("CommandPreload", 1, RegistryValueKind.DWord);
				addinKey.SetValue("SatelliteDllName", "SqlPromptTopMenuDecoration.dll");
				addinKey.SetValue("SatelliteDllPath", satelliteDllPath);
			}

			if (preloadKey != null)
			{
				preloadKey.SetValue(progID, 1, RegistryValueKind.DWord);
				preloadKey.Close();
			}

			if (addinKey != null) addinKey.Close();
			microsoftSQLServerKey.Close();
		}

		[ComUnregisterFunction]
		public static void UnregisterFunction(Type t)
		{
			string progID = ProgID(t);
			if (progID == null) return;
			RegistryHelper_Unregister("Software\\Microsoft\\Microsoft SQL Server\\90\\Tools\\Shell", progID);
			RegistryHelper_Unregister("Software\\Microsoft\\Microsoft SQL Server\\100\\Tools\\Shell", progID);
			RegistryHelper_Unregister("Software\\Microsoft\\Microsoft SQL Server\\90\\Tools\\ShellSEM", progID);
		}

		static void RegistryHelper_Unregister(string registryKey, string progID)
		{
			if (registryKey == null)
				throw new ArgumentNullException("registryKey");

			if (progID == null)
				throw new ArgumentNullException("progID");

			var currentUserRegKey = Registry.CurrentUser.OpenSubKey(registryKey, true);

			var localMachineRegKey = Registry.LocalMachine.OpenSubKey(registryKey, true);
			if (localMachineRegKey == null) { if (currentUserRegKey != null) currentUserRegKey.Close(); return; } //most of these should exist as they are normally created at machine install

			// The registration lives under AddIns\<ProgID>
			var key = "AddIns\\" + progID;
			var preloadKeyL = localMachineRegKey.CreateSubKey("PreloadAddInState");
			var preloadKeyU = currentUserRegKey != null ? currentUserRegKey.CreateSubKey("PreloadAddInState") : null;

			// Delete the key instead of trying to remove its contents.
			try { localMachineRegKey.DeleteSubKeyTree(key); }
			catch (ArgumentException) { }

			try { if (preloadKeyL != null) preloadKeyL.DeleteValue(progID); }
			catch (ArgumentException) { }

			try { if (preloadKeyU != null) preloadKeyU.DeleteValue(progID); }
			catch (ArgumentException) { }

			if (preloadKeyU != null) preloadKeyU.Close();
			if (preloadKeyL != null) preloadKeyL.Close();
			if (currentUserRegKey != null) currentUserRegKey.Close();
			localMachineRegKey.Close();
		}

		public override bool NeedToReattachEvents
		{
			get
			{
				return true;
			}
		}
	}

	public static class Guids
	{
		public static readonly Guid SQLLanguageGUID = new Guid("9ead5e55-b4c2-4d9f-a5e7-24cd72f9b2ac");
		public static readonly Guid SQL2008LanguageGUID = new Guid("c4d96929-a9b0-42cc-b3e0-adac0435d7f2");
		public static readonly Guid SQLMobileLanguageGUID = new Guid("0d93bb4f-4fbc-49ee-bf10-a0ab762b866e");

		//c.f. EnvTextEditor.h
		public static Guid FontAndColorCategoryStandardTextEditor = new Guid("{A27B4E24-A735-4d1d-B8E7-9716E1E3D8E0}");

		//c.f. SsMsObjEd.h
		public static Guid EditPropCategory_View_MasterSettings = new Guid("{D1756E7C-B7FD-49a8-B48E-87B14A55655A}");
	}

	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[DebuggerNonUserCode]
	class Registration
	{
		private static ResourceManager _resourceMan;

		private static CultureInfo _resourceCulture;

		internal Registration()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(_resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("ZalriLio.SQLPrompt.SSMSUI.Registration", typeof(Registration).Assembly);
					_resourceMan = temp;
				}
				return _resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return _resourceCulture;
			}
		}

		internal static void SetResourceCulture(CultureInfo value)
		{
			_resourceCulture = value;
		}

		internal static string Description
		{
			get
			{
				return ResourceManager.GetString("Description", _resourceCulture);
			}
		}

		internal static string GetFriendlyName()
		{
			return ResourceManager.GetString("FriendlyName", _resourceCulture);
		}
	}
}
