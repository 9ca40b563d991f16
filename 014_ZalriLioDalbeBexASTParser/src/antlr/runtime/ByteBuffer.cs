// Stands in for the antlr 2 runtime's ByteBuffer, beside the rest of the runtime here (CharBuffer in
// Scanning.cs); written from TSqlLexer's Stream constructor.
using System.IO;

namespace antlr
{
	/// <summary>An InputBuffer over a Stream, one byte a character; the end of input reads as CharScanner.EOF_CHAR.</summary>
	public class ByteBuffer : InputBuffer
	{
		protected internal Stream input;

		public ByteBuffer(Stream input_)
		{
			input = input_;
		}

		public override void fill(int amount)
		{
			try
			{
				syncConsume();
				while (queue.Count < amount + markerOffset)
				{
					int c = input.ReadByte();
					queue.Add(c == -1 ? CharScanner.EOF_CHAR : (char) c);
				}
			}
			catch (IOException io)
			{
				throw new CharStreamIOException(io);
			}
		}
	}
}
