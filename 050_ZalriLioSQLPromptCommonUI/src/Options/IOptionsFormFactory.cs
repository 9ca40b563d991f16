/*
 * Builds an OptionsForm from options and an edition, plus a callback that yields the current query
 * text when called.
 */
using System;

using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options {
    public interface IOptionsFormFactory {
        OptionsForm Create(SqlPromptOptions options, ZalriLio.SqlPrompt.Metadata.Options.Edition edition, Func<string> getCurrentQueryText);
    }
}
