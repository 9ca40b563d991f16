/*
 * StringWriter over a caller-supplied StringBuilder that reports the encoding given to its
 * constructor instead of the base writer's UTF-16 default.
 */
using System.IO;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class StringWriterWithEncoding : System.IO.StringWriter
	{
		protected readonly Encoding m_Encoding;

		public StringWriterWithEncoding( StringBuilder builder, Encoding encoding )
			: base( builder )
		{
			m_Encoding = encoding;
		}

		public override Encoding Encoding
		{
			get { return m_Encoding; }
		}
	}
}
