/*
 * Pairs a connection error code with optional text; ToString prefers the text and falls back to
 * the code's name, and Reset restores Unknown with empty text.
 */
namespace ZalriLio.SQLBackup.Engine
{
	public struct ConnectionErrorInformation
	{
		public ConnectionErrorCode ErrorCode;

		public string ErrorText;

		internal void Reset()
		{
			ErrorCode = ConnectionErrorCode.Unknown;
			ErrorText = string.Empty;
		}

		public override string ToString()
		{
			if (string.IsNullOrEmpty(ErrorText))
			{
				return ErrorCode.ToString();
			}
			return ErrorText;
		}
	}
}
