/*
 * An ApplicationException subtype adding nothing but its own distinct type.
 */
using System;

namespace ZalriLio.SQL.Shared
{
	public class OperationCancelledException : ApplicationException
	{
		public OperationCancelledException():base()
		{}
	}
}
