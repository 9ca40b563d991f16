/*
 * Forwards ISmoAdapter calls to a shared adapter that each instance builds in its constructor
 * around a SmoScripter_2008r2AndBefore scripter.
 */
using System.Data.SqlClient;
using ZalriLio.SharedSSMS.Smo.SSMS2005All;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
	public class SmoAdapter : Interface.ISmoAdapter
	{
		readonly Interface.ISmoAdapter m_SmoAdapter;

		public SmoAdapter()
		{
			var scripter = new SmoScripter_2008r2AndBefore();
			m_SmoAdapter = SmoSharedFactory.CreateSmoAdapter(scripter);
		}

		public string ScriptAsAlter(SqlConnection openSqlConnection, string databaseName, string schemaName, string scriptableObjectName)
		{
			return m_SmoAdapter.ScriptAsAlter(openSqlConnection, databaseName, schemaName, scriptableObjectName);
		}
	}
}
