using Microsoft.Data.SqlClient;

namespace ZalriLio.SqlServer.SharedGUI.Synchronization {
	/// <summary>
	/// This class wraps a SqlError to push it behind an interface.
	/// This enables us to create fake errors later.
	/// </summary>
	class SqlErrorWrapper : ISqlError {
		readonly SqlError m_Error;

		/// <summary>
		/// The error is read on each property access, so a null error fails there, not here.
		/// </summary>
		public SqlErrorWrapper(SqlError error) {
			m_Error = error;
		}

		public int Number {
			get { return m_Error.Number; }
		}

		public string Message {
			get { return m_Error.Message; }
		}
	}
}
