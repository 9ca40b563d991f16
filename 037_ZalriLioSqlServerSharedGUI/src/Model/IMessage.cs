/*
 * A message that carries only text, as held in a table mapping's message list.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model
{
	public interface IMessage
	{
		string Text { get; }
	}
}
