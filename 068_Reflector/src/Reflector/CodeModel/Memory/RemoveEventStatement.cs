/*
 * Models removing a listener from an event, holding the event reference and the listener
 * expression. Equality needs both to match, and the hash adds their hashes. The start IL offset
 * comes from the listener when it has one, otherwise from the statement itself.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class RemoveEventStatement : Statement, IRemoveEventStatement
	{
		#region IRemoveEventStatement Members

		private IEventReferenceExpression eventReference;

		public IEventReferenceExpression Event
		{
			get { return this.eventReference; }
			set { this.eventReference = value; }
		}

		private IExpression listener;

		public IExpression Listener
		{
			get { return this.listener; }
			set { this.listener = value; }
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IRemoveEventStatement other = obj as IRemoveEventStatement;
			if (other != null)
			{
				if (!this.Event.Equals(other.Event))
					return false;
				if (!this.Listener.Equals(other.Listener))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Event.GetHashCode() + this.Listener.GetHashCode();
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// Only the listener is consulted; the event expression's offset is not used.
				int value = listener.StartIlOffset;
				if (value >= 0)
					return value;
				else
					return base.StartIlOffset;
			}
		}

		#endregion
	}
}
