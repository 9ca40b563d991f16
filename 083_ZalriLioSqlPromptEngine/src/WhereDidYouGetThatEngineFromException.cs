/*
 * Thrown for an engine the factory has no record of, and carries that engine in the Engine
 * property.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine
{
	[Serializable]
	public class WhereDidYouGetThatEngineFromException : SqlPromptEngineException, ISerializable
	{
		[NonSerialized]
		private SqlPromptEngine engine;

		internal WhereDidYouGetThatEngineFromException(SqlPromptEngine engine)
		{
			this.engine = engine;
		}

		internal WhereDidYouGetThatEngineFromException(string message, SqlPromptEngine engine)
			: base(message)
		{
			this.engine = engine;
		}

		internal WhereDidYouGetThatEngineFromException(string message, Exception innerException, SqlPromptEngine engine)
			: base(message, innerException)
		{
			this.engine = engine;
		}

		/// <summary>
		/// The engine field is marked NonSerialized and is not restored here, so Engine is null on
		/// a deserialized copy.
		/// </summary>
		internal WhereDidYouGetThatEngineFromException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public SqlPromptEngine Engine
		{
			get { return engine; }
		}
	}
}
