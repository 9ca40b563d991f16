/*
 * Handler signature for the debugger engine's TextOut event, carrying TextOutEventArgs.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public delegate void TextOutEventHandler(object sender, TextOutEventArgs e);
}
