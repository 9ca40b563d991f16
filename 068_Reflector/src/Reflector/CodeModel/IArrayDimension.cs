/*
 * One array dimension given by settable lower and upper bounds.
 */
namespace Reflector.CodeModel
{
	public interface IArrayDimension
	{
        int LowerBound { get; set; }

		int UpperBound { get; set; }
	}
}
