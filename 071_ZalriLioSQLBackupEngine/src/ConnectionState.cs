/*
 * Mutable struct tracking a connection's state and error details. BeginConnect and Reset clear the
 * error, while Set changes the state and code but keeps any existing error text.
 */
namespace ZalriLio.SQLBackup.Engine
{
	public struct ConnectionState
	{
		public ConnectionStates State;

		public ConnectionErrorInformation ErrorInformation;

		internal ConnectionState(ConnectionStates state, ConnectionErrorCode errorCode, string errorText)
		{
			State = state;
			ErrorInformation.ErrorCode = errorCode;
			ErrorInformation.ErrorText = errorText;
		}

		public void BeginConnect()
		{
			State = ConnectionStates.Connecting;
			ErrorInformation.Reset();
		}

		internal void Reset()
		{
			State = ConnectionStates.NotConnected;
			ErrorInformation.Reset();
		}

		internal void Set(ConnectionStates state, ConnectionErrorCode errorCode)
		{
			State = state;
			ErrorInformation.ErrorCode = errorCode;
		}

		public override string ToString()
		{
			// After BeginConnect or Reset the code is Unknown, not None, so BeginConnect prints
			// "Connecting: Unknown". Only code None prints the bare state name.
			if (ErrorInformation.ErrorCode != ConnectionErrorCode.None)
			{
				return string.Format("{0}: {1}", State.ToString(), ErrorInformation.ToString());
			}
			return string.Format("{0}", State.ToString());
		}
	}
}
