namespace App.Core
{
	/// <summary>
	/// The pages a printed diagram needs: Across pages across, Down pages down. Written for this
	/// build from its callers (PageLayout, GraphPrintDocument, the print preview and PrintForm);
	/// PageLayout fills its copy field by field, so it is a value type.
	/// </summary>
	internal struct PageCount
	{
		public int Across;

		public int Down;

		public int TotalPages => Across * Down;
	}
}
