/*
 * Read-only indexed collection of assembly locations.
 */
using System.Collections;

namespace Reflector.CodeModel
{
	public interface IAssemblyLocationCollection : ICollection, IEnumerable
	{
		IAssemblyLocation this[int index] { get; }
	}
}
