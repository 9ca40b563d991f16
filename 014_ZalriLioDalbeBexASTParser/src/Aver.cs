/*
 * Throws ArgumentNullException with the given parameter name when a reference-type argument is
 * null.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal static class Aver
	{
		internal static void ArgumentNotNull<T>(T obj, string argumentName) where T : class
		{
			if (obj == null)
			{
				throw new ArgumentNullException(argumentName);
			}
		}
	}
}
