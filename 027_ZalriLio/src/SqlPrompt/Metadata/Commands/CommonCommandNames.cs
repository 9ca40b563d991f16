using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Commands
{
	// NB add new commands at the end, so as to not change existing command ids (will break Publish Wizard report)
	[DoNotObfuscateType]
	public enum CommonCommandNames
	{
		TogglePromptEnable,
		ShowAbout,
		ShowCheckForUpdates,
		ProvideFeedback,
		ShowHelp,
		FormatSQL,
		ApplyCasing,
		InsertSemicolons,
		ExpandWildcards,
		QualifyObjects,
		RemoveSquareBrackets,
		FindUnusedVariables,
		SummarizeScript,
		ShowLicenseManagementUi,
		/// <summary>
		/// The explicit values leave gaps, so numbers stay stable after members were removed.
		/// </summary>
		ShowLog = 15,
		ShowOptions,
		ShowOptionsTabColoring,
		RefreshSuggestions,
		RequestAFeature,
		SnippetManager,
		ShowQuickReference,
		ShowSupportForum,
		CreateSnippet,
		RemoveComments = 25,
		Uncomment,
		Comment,
		EncapsulateSP,
		Unformat,
		AddCommas,
		VerboseLogging = 32,
		AddQuotesAndCommas,
		ShowFormatStyleOptions,
		ShowFormatOptionsContextMenu,
		/// <summary>
		/// Skips 36. Existing ids must never shift.
		/// </summary>
		InlineExec = 37,
		DisableFormatting,
		TopLevelShowFormatOptions,
		GenerateInsertUpdate
	}
}
