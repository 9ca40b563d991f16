/*
 * Models an expression that names an event, optionally on a target expression. Two expressions are
 * equal when both the event and the target are equal, and the hash sums the same two hashes. The
 * start IL offset is taken from the target when it has a non-negative one.
 */
namespace Reflector.CodeModel.Memory
{
	public class EventReferenceExpression : Expression, IEventReferenceExpression
	{
		private IExpression target = null;
		private IEventReference eventReference = null;

		public IExpression Target
		{
			get
			{
				return this.target;
			}
			set
			{
				if (this.target != value)
				{
					this.target = value;
				}
			}
		}

		public IEventReference Event
		{
			get
			{
				return this.eventReference;
			}
			set
			{
				if (this.eventReference != value)
				{
					this.eventReference = value;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IEventReferenceExpression expression = obj as IEventReferenceExpression;
			if (expression != null)
			{
				// Both Event and Target take part, each through its own Equals, so equal
				// expressions also get equal summed hashes from GetHashCode.
				if (!this.Event.Equals(expression.Event))
					return false;
				if (!this.Target.Equals(expression.Target))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Event.GetHashCode() + this.Target.GetHashCode();
		}

		public override int StartIlOffset
		{
			get
			{
				// A negative offset counts as absent. A target starting at 12 gives 12, while a
				// target at -1, or no target, falls back to base.StartIlOffset.
				if (this.target != null)
				{
					int startIlOffset = this.target.StartIlOffset;
					
					if (startIlOffset >= 0)
						return startIlOffset;
				}
				
				return base.StartIlOffset;
			}
		}
	}
}
