/*
 * Defines the comparison exception, built from a message template with string arguments and
 * optionally the type of another exception, plus the serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Exceptions;



namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	
	[Serializable]
	public class ComparisonException : DataCompareException
	{
		
		public ComparisonException() { }
		
		
		/// <summary>
		/// The template and arguments are wrapped as known-unsafe sensitive text before they reach
		/// the base class.
		/// </summary>
		public ComparisonException(string messageTemplate, params string[] args) : base(SensitiveString.KnownUnsafe(messageTemplate, args)) { }
		
		
		
		public ComparisonException(string messageTemplate, Type originalExceptionType, params string[] args) : base(SensitiveString.KnownUnsafe(messageTemplate, args), originalExceptionType) { }

		
		
		protected ComparisonException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
