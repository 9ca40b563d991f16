/*
 * Formats CREATE DATABASE. The statement's rule is given the collapse-if-short setting and a
 * clause breaker. The breaker receives ON, LOG, FOR, COLLATE and WITH when those parts exist.
 * Everything from the database name to the last token is aligned against CREATE and DATABASE. File
 * groups and the LOG ON list share one file-declaration formatter. CONTAINMENT and each file
 * declaration option get equals-sign rules.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateDatabaseRuleProvider : IRuleProvider<CreateDatabaseStatement>, IRuleProvider<FileDeclarationOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        /// <summary>
        /// One instance serves both the file declarations of each file group and the LOG ON
        /// declarations.
        /// </summary>
        private readonly FileDeclarationListFormatter m_FileDeclarationListFormatter;

        public CreateDatabaseRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            this.m_Rules = rules;
            this.m_Options = options;
            
            this.m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(this.m_Rules, options);
            this.m_FileDeclarationListFormatter = new FileDeclarationListFormatter(this.m_Rules, options);
        }

        public void ProvideFor(CreateDatabaseStatement fragment)
        {
            // The collapse setting is applied before the clause breaker is created, and this
            // breaker is passed to the helpers below.
            var dbBreaker = this.m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(this.m_Options).NewClauseBreaker();

            var createKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
            // This is the token immediately before the database name, checked against the DATABASE
            // type.
            var databaseKeyword = fragment.DatabaseName.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Database);

            // The aligned range runs from the name's first identifier to the statement's last
            // token, so every later clause is aligned under CREATE and DATABASE.
            this.m_ClauseAlignmentRuleProvider.Align(new TokenRange(fragment.DatabaseName.GetTokens().FirstIdentifierToken(),
                fragment.GetTokensReversed().FirstTokenOfAnyType)).To(createKeyword, databaseKeyword);

            if (fragment.Containment != null)
            {
                this.m_Rules.AddRuleForEquals(fragment.Containment, this.m_Options);
            }

            var fileGroups = fragment.FileGroups;
            if (fileGroups.Any())
            {
                // Searches only tokens after the database name, so the first ON after the name is
                // used.
                var onKeyword = fragment.DatabaseName.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.On);
                dbBreaker.BreakOn(onKeyword);
                this.AlignFileGroups(fileGroups, onKeyword);

                // A FOR clause is sought only when there are file groups, because its search
                // starts after the file group list.
                if (fragment.AttachMode != AttachMode.None)
                {
                    this.AlignForAttach(fileGroups, dbBreaker);
                }
            }

            var logOnDefinitions = fragment.LogOn;
            // Without LOG ON declarations, the LOG identifier is not searched for or broken on.
            if (logOnDefinitions.Any())
            {
                this.AlignLogOn(logOnDefinitions, dbBreaker);
            }

            if (fragment.Collation != null)
            {
                dbBreaker.BreakOn(fragment.Collation.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Collate));
            }
            
            if (fragment.Options.Any())
            {
                var withToken = fragment.Options.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
                // WITH gets its own rule with no line breaks before it and a space before it, and
                // it is also a break point of the statement's clause breaker.
                this.m_Rules.AddRuleFor(withToken).WhichAligns().With(lineBreaksBefore: 0, spaceBefore: true);
                dbBreaker.BreakOn(withToken);
            }
        }

        /// <summary>
        /// A new list provider is built on each call with BreakType.Never and BreakType.ChopAlways,
        /// and the groups are aligned to ON. Each group's file declarations are then aligned to
        /// that group's first token.
        /// </summary>
        private void AlignFileGroups(IList<FileGroupDefinition> fileGroupDefinitions, TSqlParserToken onKeyword)
        {
            var decalarationFormatter = new ListRuleProvider(this.m_Rules, this.m_Options, BreakType.Never, BreakType.ChopAlways, false);
            decalarationFormatter.Align(fileGroupDefinitions).To(onKeyword, true);
            foreach (var fileGroupDefintion in fileGroupDefinitions)
            {
                var fileGroupToken = fileGroupDefintion.GetTokens().FirstTokenOfAnyType;
                this.m_FileDeclarationListFormatter.AlignFileDeclarations(fileGroupDefintion.FileDeclarations, fileGroupToken);
            }
        }

        private void AlignLogOn(IList<FileDeclaration> logOnDefinitions, IFluentBreaker clauseBreaker)
        {
            // LOG is matched by identifier text among the tokens before the declaration list. It
            // becomes both a clause break and the anchor for the declarations.
            var logToken = logOnDefinitions.GetTokensBeforeFragment().FirstIdentifierToken("LOG");
            clauseBreaker.BreakOn(logToken);
            this.m_FileDeclarationListFormatter.AlignFileDeclarations(logOnDefinitions, logToken);
        }

        private void AlignForAttach(IList<FileGroupDefinition> fileGroupDefinitions, IFluentBreaker clauseBreaker)
        {
            // FOR is searched in the tokens after the whole file group list. It gets the same
            // no-line-break, space-before rule as WITH and is then added as a clause break.
            var forToken = fileGroupDefinitions.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.For);
            this.m_Rules.AddRuleFor(forToken).WhichAligns().With(lineBreaksBefore: 0, spaceBefore: true);
            clauseBreaker.BreakOn(forToken);
        }

        public void ProvideFor(FileDeclarationOption fragment)
        {
            this.m_Rules.AddRuleForEquals(fragment, this.m_Options);
        }
    }
}
