/*
 * Maps each SimpleOperation to its localized display name from the message resources; any value
 * other than the five listed cases falls back to OPERATION_OTHER.
 */
using ZalriLio.LogRescue.Engine;

internal class OperationNames
{
	public static string GetOperationName(LogEntryExtract.SimpleOperation op)
	{
		// These cases match the icon switch in OperationCellRenderer; keep the two in step.
		switch (op)
		{
			case LogEntryExtract.SimpleOperation.Delete:
				return Messages.GetResourceString("OPERATION_DELETE");
			case LogEntryExtract.SimpleOperation.Insert:
				return Messages.GetResourceString("OPERATION_INSERT");
			case LogEntryExtract.SimpleOperation.Update:
				return Messages.GetResourceString("OPERATION_UPDATE");
			case LogEntryExtract.SimpleOperation.DropTable:
				return Messages.GetResourceString("OPERATION_DROPTABLE");
			case LogEntryExtract.SimpleOperation.TruncateTable:
				return Messages.GetResourceString("OPERATION_TRUNCATETABLE");
			default:
				return Messages.GetResourceString("OPERATION_OTHER");

		}
	}
}
