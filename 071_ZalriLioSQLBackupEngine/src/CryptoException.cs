/*
 * Wraps a failure from Crypto's string methods, keeping the original as the inner exception with
 * an empty message.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	internal class CryptoException : ApplicationException
	{
		public CryptoException(Exception inner)
			: base(string.Empty, inner)
		{
		}
	}
}
