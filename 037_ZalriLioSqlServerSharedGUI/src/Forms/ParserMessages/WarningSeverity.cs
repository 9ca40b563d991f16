/*
 * Warning severities ordered from highest to informational; High is the zero value.
 */
namespace ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages
{
	public enum WarningSeverity
	{
		High,
		Medium,
		Low,
		Information
	}
}
