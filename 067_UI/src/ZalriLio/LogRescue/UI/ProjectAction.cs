namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// What the user chose to do with a recovery project in ProjectActionControl: start a new
	/// one, open an existing one, or edit the one open now.
	/// </summary>
	internal enum ProjectAction
	{
		NEW_PROJECT,
		USE_EXISTING_PROJECT,
		EDIT_CURRENT_PROJECT
	}
}
