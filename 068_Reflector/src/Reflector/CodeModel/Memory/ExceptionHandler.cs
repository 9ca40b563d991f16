/*
 * Holds one exception-handling clause as plain settable values: its kind, the offset and length of
 * the protected try range and of the handler range, a filter offset and a catch type. No checks
 * are made, so keeping the ranges consistent with each other and with Type is up to whoever fills
 * it in.
 */
namespace Reflector.CodeModel.Memory
{
	public class ExceptionHandler : IExceptionHandler
	{
		private ExceptionHandlerType type;
		private int tryOffset;
		private int tryLength;
		private int handlerOffset;
		private int handlerLength;
		/// <summary>
		/// Stored whatever Type holds; nothing in this class ties it to a particular handler kind.
		/// </summary>
		private int filterOffset;
		private IType catchType;

		public ExceptionHandlerType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public int TryOffset
		{
			get
			{
				return this.tryOffset;
			}
			set
			{
				this.tryOffset = value;
			}
		}

		public int TryLength
		{
			get
			{
				return this.tryLength;
			}
			set
			{
				this.tryLength = value;
			}
		}

		public int HandlerOffset
		{
			get
			{
				return this.handlerOffset;
			}
			set
			{
				this.handlerOffset = value;
			}
		}

		public int HandlerLength
		{
			get
			{
				return this.handlerLength;
			}
			set
			{
				this.handlerLength = value;
			}
		}

		public int FilterOffset
		{
			get
			{
				return this.filterOffset;
			}
			set
			{
				this.filterOffset = value;
			}
		}

		public IType CatchType
		{
			get
			{
				return this.catchType;
			}
			set
			{
				this.catchType = value;
			}
		}
	}
}
