/*
 * Help context identifiers with explicit integer values, so inserting or reordering members leaves
 * existing values unchanged; None is -1 and the rest fall in three blocks, 3510 to 3523, 3530 to
 * 3534 and 3540 to 3543.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Help
{
	public enum HelpContextId
	{
		None = -1,
		OptionsBehavior = 3510,
		OptionsConnections = 3511,
		OptionsJoinConditions = 3512,
		OptionsSnippets = 3513,
		OptionsWarningsAndHighlights = 3514,
		OptionsObjectsAndStatements = 3515,
		OptionsQualification = 3516,
		OptionsAliases = 3517,
		OptionsSpecialCharacters = 3518,
		OptionsStyles = 3519,
		OptionsHistory = 3520,
		OptionsColor = 3521,
		OptionsNavigation = 3522,
		OptionsExperimentalFeatures = 3523,
		SnippetsFindOutMore = 3530,
		SnippetsUsingPlaceholders = 3531,
		AliasesPrefixToIgnore = 3532,
		AliasesUserDefined = 3533,
		StylesFindOutMore = 3534,
		SmartRename = 3540,
		SplitTable = 3541,
		SummarizeScript = 3542,
		EncapsulateAsStoredProcedure = 3543,
	}
}
