/*
 * Exception handler kinds: finally, catch, filter and fault, numbered from zero.
 */
namespace Reflector.CodeModel
{
	public enum ExceptionHandlerType
	{
		Finally = 0,
		Catch = 1,
		Filter = 2,
		Fault = 3,
	}
}
