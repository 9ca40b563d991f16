namespace ZalriLio.LogRescue.Scripting
{
	using System.Text;

	/// <summary>
	/// Gives the T-SQL that checks for an error after each statement of a recovery script; an
	/// empty string when there is none to add.
	/// </summary>
	public interface IErrorHandlerProvider
	{
		string GetErrorHandlerSQL();

		void AppendErrorHandlerSQL(StringBuilder buffer);
	}
}
