/*
 * Event data carrying one assembly, fixed at construction and read-only after.
 */
using System;

namespace Reflector.CodeModel
{
	public class AssemblyEventArgs : EventArgs
	{
		public AssemblyEventArgs(IAssembly assembly)
		{
			this.Assembly = assembly;
		}

		public IAssembly Assembly { get; private set; }
	}
}
