/*
 * Assembly reference with a settable location, also comparable.
 */
using System;

namespace Reflector.CodeModel
{
	public interface IAssemblyLocation : IAssemblyReference, IComparable
	{
        string Location { get; set; }
	}
}
