/*
 * Serializable holder of an assembly name, built either from a name and version or from a
 * Reflector IAssembly, whose four version parts are copied into a new Version. A null name,
 * version or assembly throws ArgumentNullException, and Name is the one value exposed.
 */
using System;
using System.Diagnostics;
using Reflector.CodeModel;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.ClrMetaData
{
	[Serializable]
	public sealed class ClrAssemblyStrongName
	{
		private readonly string m_Name;

		public string Name { [DebuggerStepThrough] get { return m_Name; } }

		public ClrAssemblyStrongName(string name, Version version)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (version == null)
				throw new ArgumentNullException("version");

			m_Name = name;
		}

		public static ClrAssemblyStrongName FromAssembly(IAssembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			return new ClrAssemblyStrongName(
				assembly.Name,
				new Version(assembly.Version.Major, assembly.Version.Minor, assembly.Version.Build, assembly.Version.Revision));
		}
	}

}
