/*
 * Holds one process module's details: its name, its containing directory, its product version, and
 * whether PeVersionReader finds managed metadata in the file. For managed modules it also keeps
 * the runtime version from that metadata. All values are read once, in the constructor; the grid
 * binds to the properties by name.
 */
using System;
using App.Resources;
using Configuration2;
using Type=System.Type;

namespace ZalriLio.Shared.Controls.UI
{
	/// <summary>
	/// A record of information about a module loaded into this process.
	/// </summary>
	internal class LoadedModule
	{
		private readonly string m_ModuleName;
		private readonly string m_FileName;
		private readonly string m_ProductVersion;
		private readonly bool m_IsNativeModule;
		private readonly string m_DotNetVersion;

		public LoadedModule(System.Diagnostics.ProcessModule processModule)
		{
			// This default is kept for native modules.
			m_DotNetVersion = (string)StringTable2.TextAt108046Len4();
			m_ModuleName = processModule.ModuleName;
			// This stores the containing directory, not the full path.
			m_FileName = System.IO.Path.GetDirectoryName(processModule.FileName);
			m_ProductVersion = processModule.FileVersionInfo.ProductVersion;

			// If the file cannot be opened or parsed, IsDotNet is false and the module counts as
			// native.
			PeVersionReader reflectionExe = new PeVersionReader(processModule.FileName);
			m_IsNativeModule = !reflectionExe.IsDotNet();
			if (reflectionExe.IsDotNet())
			{
				m_DotNetVersion = reflectionExe.GetVersion().ToString();
			}
		}
		#region Properties

		public string ModuleName
		{
			get { return m_ModuleName;}	
		}

		public string FileName
		{
			get { return m_FileName; }
		}

		public string ProductVersion
		{
			get { return m_ProductVersion; }
		}

		public bool NativeModule
		{
			get { return m_IsNativeModule; }
		}

		public string DotNetVersion
		{
			get { return m_DotNetVersion; }
		}
		#endregion
	}
}
