/*
 * Exposes one engine setting, whether identifiers are enclosed in square brackets, through the
 * KeyValue string indexer under the key OptionDelimitIdentifiers; any other key throws.
 */
using System;
using ZalriLio.DalbeBex.Rewriter;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    public sealed class RefactoringOptions : KeyValue
    {
        private readonly EngineOptions _options;

        public RefactoringOptions(EngineOptions options)
        {
            _options = options;
        }

        protected override object this[string key]
        {
            get
            {
                // String inequality is ordinal and case-sensitive, so a null key or any other
                // spelling or casing throws ArgumentException.
                if (key != "OptionDelimitIdentifiers")
                    throw new ArgumentException("Only OptionDelimitIdentifiers is supported by this KeyValue implementation");
                return _options.EncloseIdentifiersInSquareBrackets;
            }
        }
    }
}
