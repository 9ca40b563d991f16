/*
 * Reads the WITH options of an index statement from the child elements of OptionsObject, which
 * subclasses supply. Options folds every option into an IndexOptions flag set, matching each
 * option's text case-insensitively and marking unknown names or malformed values with
 * InvalidOption instead of throwing. FillFactor and MaxDop fetch the integer value of one option
 * and throw InvalidOperationException when it is absent, so callers should test the matching flag
 * in Options first. GetSwitchOption turns the value of an on/off option into a flag.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using ZalriLio.DalbeBex.ASTParser.Syntax;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
    using System;

    public abstract class CreateIndex : CreateOrAlterStatement, IIndexOptions
    {
        protected CreateIndex()
        {
        }

        public abstract Name IndexObject { get; }

        protected abstract Element OptionsObject { get; }

        /// <summary>
        /// Each option adds bits by OR, so a repeated option just sets the same bits again, and an
        /// empty option list yields None.
        /// </summary>
        public IndexOptions Options
        {
            get
            {
                IndexOptions options = IndexOptions.None;
                foreach (Element option in this.OptionsObject.GetChildren())
                {
                    // Lowercasing makes the match case-insensitive, e.g. FILLFACTOR and FillFactor
                    // both reach the first case.
                    switch (string.Intern(option.getText().ToLower()))
                    {
                        case "fillfactor":
                        {
                            // Only a Constant child counts as a specified value; any other child,
                            // or none, adds InvalidOption while the loop continues.
                            if (option.getFirstChild() is Constant)
                            {
                                options |= IndexOptions.FillFactorSpecified;
                            }
                            else
                            {
                                options |= IndexOptions.InvalidOption;
                            }
                            break;
                        }
                        case "maxdop":
                        {
                            if (option.getFirstChild() is Constant)
                            {
                                options |= IndexOptions.MaxDopSpecified;
                            }
                            else
                            {
                                options |= IndexOptions.InvalidOption;
                            }
                            break;
                        }
                        case "pad_index":
                        {
                            options |= GetSwitchOption(option, IndexOptions.PadIndexOn);
                            break;
                        }
                        case "sort_in_tempdb":
                        {
                            options |= GetSwitchOption(option, IndexOptions.SortInTempDbOn);
                            break;
                        }
                        case "ignore_dup_key":
                        {
                            options |= GetSwitchOption(option, IndexOptions.IgnoreDupKeyOn);
                            break;
                        }
                        case "statistics_norecompute":
                        {
                            options |= GetSwitchOption(option, IndexOptions.StatisticsNoRecomputeOn);
                            break;
                        }
                        case "drop_existing":
                        {
                            options |= GetSwitchOption(option, IndexOptions.DropExistingOn);
                            break;
                        }
                        case "online":
                        {
                            options |= GetSwitchOption(option, IndexOptions.OnlineOn);
                            break;
                        }
                        case "allow_row_locks":
                        {
                            options |= GetSwitchOption(option, IndexOptions.AllowRowLocksOn);
                            break;
                        }
                        case "allow_page_locks":
                        {
                            options |= GetSwitchOption(option, IndexOptions.AllowPageLocksOn);
                            break;
                        }
                        // DATA_COMPRESSION is accepted without inspecting its value.
                        case "data_compression":
                        {
                            options |= IndexOptions.DataCompression;
                            break;
                        }
                        // An unrecognised name does not stop the loop, so the result can hold
                        // InvalidOption alongside valid flags.
                        default:
                        {
                            options |= IndexOptions.InvalidOption;
                            break;
                        }
                    }
                }
                return options;
            }
        }

        public int FillFactor
        {
            get
            {
                // Finds the option by token type PerCreateRole rather than by text and keeps the
                // last match, so the later of two matches wins; a match without a Constant child
                // resets this to null.
                Constant firstChild = null;
                foreach (Element option in this.OptionsObject.GetChildren())
                {
                    if (option.Type == StructureParserTokenTypes.PerCreateRole)
                    {
                        firstChild = option.getFirstChild() as Constant;
                    }
                }
                if (firstChild != null)
                {
                    return firstChild.IntValue;
                }
                // Reached when nothing matched or the last match had no Constant value.
                throw new InvalidOperationException("Tried to get the FILLFACTOR for an index where no FILLFACTOR option was specified");
            }
        }

        public int MaxDop
        {
            get
            {
                Constant firstChild = null;
                foreach (Element option in this.OptionsObject.GetChildren())
                {
                    // Matches by lowercased text, unlike FillFactor; again the last match wins.
                    if (option.getText().ToLower().Equals("maxdop"))
                    {
                        firstChild = option.getFirstChild() as Constant;
                    }
                }
                if (firstChild != null)
                {
                    return firstChild.IntValue;
                }
                throw new InvalidOperationException("Tried to get the MAXDOP for an index where no MAXDOP option was specified");
            }
        }

        /// <summary>
        /// Maps an on/off option to flags: no value child or a PerConnect value gives onValue, a
        /// PerCreateQueue value gives onValue shifted left one bit (e.g. a flag of value 4 becomes
        /// 8), and anything else gives InvalidOption.
        /// </summary>
        private static IndexOptions GetSwitchOption(AST option, IndexOptions onValue)
        {
            AST ast = option.getFirstChild();
            if (ast == null)
            {
                return onValue;
            }
            switch (ast.Type)
            {
                case StructureParserTokenTypes.PerConnect:
                {
                    return onValue;
                }
                case StructureParserTokenTypes.PerCreateQueue:
                {
                    // The result depends on the IndexOptions layout: it is whichever flag sits one
                    // bit above onValue.
                    return (IndexOptions)((long)onValue << 1);
                }
            }
            return IndexOptions.InvalidOption;
        }
    }
}
