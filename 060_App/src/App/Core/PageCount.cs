namespace App.Core
{
	/// <summary>
	/// The pages a printed diagram needs: int_0 pages across, int_1 pages down. Written for this
	/// build from its callers (PageLayout, GraphPrintDocument, the print preview and PrintForm);
	/// PageLayout fills its copy field by field, so it is a value type.
	/// </summary>
	internal struct PageCount
	{
		public int int_0;

		public int int_1;

		public int TotalPages => int_0 * int_1;
	}
}
