/*
 * Creates an OptionsForm from options, an edition and a callback returning the current query text.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	public interface IOptionsFormFactory
	{
		OptionsForm Create(Options.SqlPromptOptions options, Edition edition, Func<string> getCurrentQueryText);
	}
}
