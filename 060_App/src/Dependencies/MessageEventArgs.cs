/*
 * Carries one Message to event handlers; the message is fixed at construction.
 */
using System;
using ZalriLio.DependencyViewer.Engine;

namespace Dependencies;

public class MessageEventArgs : EventArgs
{
	private readonly Message message;

	public Message Message => message;

	internal MessageEventArgs(Message message)
	{
		this.message = message;
	}
}
