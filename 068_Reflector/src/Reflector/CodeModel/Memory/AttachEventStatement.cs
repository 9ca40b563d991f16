/*
 * Models attaching a listener expression to an event reference. Equality compares both parts, and
 * the start IL offset prefers the listener's.
 */
using System;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public class AttachEventStatement : Statement, IAttachEventStatement
{
	private IEventReferenceExpression eventReference;
	private IExpression listener;
	
	public IEventReferenceExpression Event
	{
		get { return this.eventReference; }
		set { this.eventReference = value; }
	}

	public IExpression Listener
	{
		get { return this.listener; }
		set { this.listener = value; }
	}

	public override bool Equals(object obj)
	{
		if (this == obj) return true;

		IAttachEventStatement type = obj as IAttachEventStatement;
		if (type != null)
		{
			if (Event.Equals(type.Event) == false)
				return false;

			// Both the event and the listener must match, so the same listener on a different
			// event is not equal.
			if (Listener.Equals(type.Listener) == false)
				return false;

			return true;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return Event.GetHashCode() + Listener.GetHashCode();
	}

	public override int StartIlOffset 
	{
		get 
		{
			// A listener with an offset of zero or more wins; otherwise the statement's own offset
			// is used, which can itself be -1.
			int offset = this.listener.StartIlOffset;
			if (offset >= 0) return offset;
			return base.StartIlOffset; 
		}
	}

}
}
