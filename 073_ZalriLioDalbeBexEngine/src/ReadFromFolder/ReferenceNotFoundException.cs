/*
 * Exception raised when a named object cannot be found. The missing name is stored in the
 * exception's Data dictionary so it travels with the exception.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	[Serializable]
	public class ReferenceNotFoundException : Exception
	{
		private const string MessageFormat = "Could not find the object {0}";

		private const string RefNameKey = "ZalriLio.DalbeBex.Engine.ReadFromFolder.ReferenceNotFoundException.Reference";

		public string Reference
		{
			get
			{
				// Returns null if the key was never set.
				return (string)base.Data["ZalriLio.DalbeBex.Engine.ReadFromFolder.ReferenceNotFoundException.Reference"];
			}
			private set
			{
				base.Data["ZalriLio.DalbeBex.Engine.ReadFromFolder.ReferenceNotFoundException.Reference"] = value;
			}
		}

		public ReferenceNotFoundException(string refName)
			: base(string.Format("Could not find the object {0}", refName))
		{
			Reference = refName;
		}

		public ReferenceNotFoundException(string refName, Exception innerException)
			: base(string.Format("Could not find the object {0}", refName), innerException)
		{
			Reference = refName;
		}

		/// <summary>
		/// This is the serialization constructor. Reference comes back through the base Data
		/// dictionary rather than through a field.
		/// </summary>
		protected ReferenceNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
