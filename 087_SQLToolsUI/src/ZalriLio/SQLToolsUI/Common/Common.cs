namespace ZalriLio.SQLToolsUI.Common
{

	/// <summary>
	/// Specifies the result of attempting to save a text file to a given file system path.
	/// </summary>
    public enum FolderOKAction
    {
        /// <summary>
		///Invalid / empty or unexistent path parameter
		/// </summary>
		BadPath = 0,

        /// <summary>
        /// The text file should be written to another folder because ChangeFolder was selected
        /// </summary>
        ChangeDirectory = 1,

        /// <summary>
        /// The folder should be opened because YesOpen was selected
        /// </summary>
        OpenOrOverwrite = 2,

        /// <summary>
        /// An existing text file should be overwritten after the user has confirmed this choice
        /// </summary>
        OverwriteFile = 3,

        /// <summary>
        /// An folder should be created with a given name
        /// </summary>
        NewFolder = 4
    } // END public enum FolderOKAction

	/// <summary>
	/// Stored as a byte, so values must stay within 0 to 255. Default is an alias of SSMS2k8 rather
	/// than its own value, so it equals 2 when compared or persisted, and a saved Default reads
	/// back as SSMS2k8.
	/// </summary>
	public enum ViewerType : byte
	{
		QueryAnalyzer = 0,

		SSMS2k5 = 1,

		SSMS2k8 = 2,

		UserDefined = 3,

		Default = SSMS2k8,
	}

}
