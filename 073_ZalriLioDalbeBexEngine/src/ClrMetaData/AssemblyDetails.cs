/*
 * Loads an assembly from raw bytes once, in the constructor, and exposes metadata read from it on
 * demand. That metadata is the module version id, a display name with processor architecture, the
 * assembly's own name and version, and the names and versions of the assemblies it references.
 * Each property recomputes its value from the held IAssembly on every get.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using Reflector.CodeModel;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.ClrMetaData
{
	internal class AssemblyDetails
	{
		private static readonly Version s_VersionForNonStrongNamedAssemblies = new Version(0, 0, 0, 0);

		private readonly IAssembly m_Assembly;

		internal AssemblyDetails(byte[] assemblyBytes, TemporaryFileManager fileManager)
		{
			m_Assembly = AssemblyLoader.Load(assemblyBytes, fileManager);
		}

		/// <summary>
		/// The module version id is read from the last module's Version, as are the references
		/// below, while Name takes its architecture from the first module.
		/// </summary>
		internal Guid Mvid
		{
			get { return m_Assembly.Modules[m_Assembly.Modules.Count - 1].Version; }
		}

		internal string Name
		{
			get
			{
				// To be as compatible with the old implementation as possible, don't quote the name
				var assemblyName = new AssemblyName(m_Assembly.Name)
				{
					Version = (m_Assembly.PublicKeyToken.Length > 0) ? m_Assembly.Version : s_VersionForNonStrongNamedAssemblies,
					CultureInfo = new CultureInfo(m_Assembly.Culture),
					ProcessorArchitecture = GetProcessorArchitecture(m_Assembly.Modules[0])
				};
				assemblyName.SetPublicKeyToken(m_Assembly.PublicKeyToken);
				return string.Format("{0}, ProcessorArchitecture={1}", assemblyName.FullName, assemblyName.ProcessorArchitecture);
			}
		}

		/// <summary>
		/// PE32+ is tested first, so a PE32+ module reports Amd64 regardless of its 32-bit flag;
		/// otherwise a 32-bit requirement gives X86 and anything else gives MSIL.
		/// </summary>
		private static ProcessorArchitecture GetProcessorArchitecture(IModule module)
		{
			if (module.Pe32Plus)
				return ProcessorArchitecture.Amd64;
            if (module.Required32Bit)
				return ProcessorArchitecture.X86; // e.g. 32bitsAnyCpu
            // 32BitSafe
			return ProcessorArchitecture.MSIL; // e.g. AnyCPU
		}

		internal ClrAssemblyStrongName AssemblyStrongName
		{
			get { return ClrAssemblyStrongName.FromAssembly(m_Assembly); }
		}

		internal ClrAssemblyStrongName[] AssemblyReferences
		{
			get
			{
				var assemblyReferences = m_Assembly.Modules[m_Assembly.Modules.Count - 1].AssemblyReferences;
				var assemblyStrongNames = new ClrAssemblyStrongName[assemblyReferences.Count];

				for (var count = 0; count < assemblyReferences.Count; count++)
				{
					var assemblyReference = assemblyReferences[count];
					assemblyStrongNames[count] = new ClrAssemblyStrongName(assemblyReference.Name, new Version(assemblyReference.Version.Major, assemblyReference.Version.Minor, assemblyReference.Version.Build, assemblyReference.Version.Revision));
				}

				return assemblyStrongNames;
			}
		}
	}
}
