/*
 * Each class here implements IFragmentFixUp<T> for one or more ScriptDom fragment types and
 * adjusts that fragment's token boundaries, usually moving its start or end onto a nearby keyword
 * token. Most methods delegate to shared extension helpers such as FixUpOptionFragmentStart,
 * FixUpOptionFragmentEnd and ShiftFragmentStartToToken. A few find the token themselves and set
 * FirstTokenIndex to that token's position in the script token stream, located with
 * BinarySearcher. The event session fix-up handles its options in order and passes the last token
 * of each fixed option forward, so the next keyword search starts after it.
 * ColumnEncryptionDefinition also fixes its own parameters directly.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.FragmentFixUp
{
    class BrokerPriorityFragmentsFixUp
        : IFragmentFixUp<BrokerPriorityStatement>
        , IFragmentFixUp<BrokerPriorityParameter>
    {
        public void FixUp(BrokerPriorityStatement fragment)
        {
            // Only a priority statement with an empty parameter list has its end moved; when
            // parameters exist, the end is left where the parser put it.
            if (!fragment.BrokerPriorityParameters.Any())
            {
                // The search runs over tokens after the fragment and takes the first identifier
                // spelled CONVERSATION, which becomes the new end token.
                var token = fragment.GetTokensAfterFragment().FirstIdentifierToken("CONVERSATION");
                fragment.ShiftFragmentEndToToken(token);
            }
        }

        public void FixUp(BrokerPriorityParameter fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }

    class CertificateFragmentFixUp
        : IFragmentFixUp<CertificateOption>
        , IFragmentFixUp<FileEncryptionSource>
    {
        public void FixUp(CertificateOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }

        /// <summary>
        /// The start is shifted onto a FILE keyword token, not an identifier, so the token type is
        /// passed rather than a string.
        /// </summary>
        public void FixUp(FileEncryptionSource fragment)
        {
            fragment.ShiftFragmentStartToToken(TSqlTokenType.File);
        }
    }

    class ColumnEncryptionDefinitionFragmentsFixUp
        : IFragmentFixUp<ColumnEncryptionDefinition>
        , IFragmentFixUp<ColumnEncryptionDefinitionParameter>
    {
        public void FixUp(ColumnEncryptionDefinition fragment)
        {
            // The ENCRYPTED keyword is looked for among the tokens before the definition, so the
            // start moves backward to take it in.
            var token = fragment.GetTokensBeforeFragment().FirstIdentifierToken("ENCRYPTED");
            fragment.ShiftFragmentStartToToken(token);
            // Each parameter goes through the parameter overload below, so its end is fixed right
            // after the parent's start has moved.
            foreach (var parameter in fragment.Parameters)
                FixUp(parameter);
        }

        public void FixUp(ColumnEncryptionDefinitionParameter fragment)
        {
            fragment.FixUpOptionFragmentEnd();
        }
    }

    class ColumnMasterKeyParameterFixUp
        : IFragmentFixUp<ColumnMasterKeyParameter>
    {
        public void FixUp(ColumnMasterKeyParameter fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }

    class FileDeclarationFixUp
        : IFragmentFixUp<FileDeclaration>
    {
        public void FixUp(FileDeclaration fragment)
        {
            // Replace unicode N prefix to fix offsets since the uncode format is only in
            // the source text and not in the actual value.
            // N'my file name' -> 'my file name'
            //
            var token = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.UnicodeStringLiteral);
            // With no N-prefixed literal in the declaration there is nothing to realign, so the
            // fragment keeps its current start.
            if (token == null)
                return;

            // BinaryIndexOf returns the literal's position in the script token stream, and that
            // position becomes FirstTokenIndex, so the fragment starts at the first Unicode
            // literal found.
            var tokenIndex = BinarySearcher
                .BinaryIndexOf(fragment.ScriptTokenStream, token);

            fragment.FirstTokenIndex = tokenIndex;
        }
    }

    class FileGroupDefinitionFixUp
        : IFragmentFixUp<FileGroupDefinition>
    {
        public void FixUp(FileGroupDefinition fragment)
        {
            // A FirstTokenIndex of -1 means the fragment carries no token positions; fragments
            // that already have them are left untouched.
            if (fragment.FirstTokenIndex != -1)
                return;

            // Token positions are filled in from the parentheses first, so the token search that
            // follows has a fragment span to search before.
            fragment.PopulateTokenInformationFromContainedParentheses();
            var tokens       = fragment.GetTokensBeforeFragment();
            // The first token before the fragment is checked against PRIMARY and, failing that,
            // against ON; if it is neither, the positions from the parentheses step stand.
            var tokenCandiates = TSqlTokenHelpers.IfOfType(
                tokens.FirstTokenOfAnyType, TSqlTokenType.Primary) ?? TSqlTokenHelpers.IfOfType(
                    tokens.FirstTokenOfAnyType, TSqlTokenType.On);

            if (tokenCandiates != null)
            {
                var tokenFragmentIndex = BinarySearcher.BinaryIndexOf(
                    fragment.ScriptTokenStream, tokenCandiates);
                // Only the start index is replaced here; the end set by the parentheses step stays
                // as it is.
                fragment.FirstTokenIndex = tokenFragmentIndex;
            }
        }
    }
    
    class CryptoMechanismFixUp
        : IFragmentFixUp<CryptoMechanism>
    {
        public void FixUp(CryptoMechanism fragment)
        {
            // Each of the four mechanism kinds has its start moved to its own keyword; any other
            // kind leaves the fragment unchanged.
            switch (fragment.CryptoMechanismType)
            {
                case CryptoMechanismType.AsymmetricKey:
                    fragment.ShiftFragmentStartToToken("ASYMMETRIC");
                    break;
                case CryptoMechanismType.SymmetricKey:
                    fragment.ShiftFragmentStartToToken("SYMMETRIC");
                    break;
                case CryptoMechanismType.Certificate:
                    fragment.ShiftFragmentStartToToken("CERTIFICATE");
                    break;
                case CryptoMechanismType.Password:
                    fragment.ShiftFragmentStartToToken("PASSWORD");
                    break;
            }
        }
    }

    class DatabaseOptionFixUp
        : IFragmentFixUp<DatabaseOption>
        , IFragmentFixUp<AlterDatabaseScopedConfigurationSetStatement>
        , IFragmentFixUp<RemoteDataArchiveDatabaseOption>
    {
        public void FixUp(DatabaseOption fragment)
        {
            // Option kinds not listed in any case below pass through with no adjustment.
            switch (fragment.OptionKind)
            {
                case DatabaseOptionKind.CursorCloseOnCommit:
                case DatabaseOptionKind.AutoClose:
                case DatabaseOptionKind.AutoCreateStatistics:
                case DatabaseOptionKind.AutoShrink:
                case DatabaseOptionKind.AutoUpdateStatisticsAsync:
                case DatabaseOptionKind.AnsiNullDefault:
                case DatabaseOptionKind.AnsiNulls:
                case DatabaseOptionKind.AnsiPadding:
                case DatabaseOptionKind.AnsiWarnings:
                case DatabaseOptionKind.ArithAbort:
                case DatabaseOptionKind.ConcatNullYieldsNull:
                case DatabaseOptionKind.NumericRoundAbort:
                case DatabaseOptionKind.QuotedIdentifier:
                case DatabaseOptionKind.RecursiveTriggers:
                case DatabaseOptionKind.TornPageDetection:
                case DatabaseOptionKind.DBChaining:
                case DatabaseOptionKind.Trustworthy:
                case DatabaseOptionKind.DateCorrelationOptimization:
                case DatabaseOptionKind.AllowSnapshotIsolation:
                case DatabaseOptionKind.ReadCommittedSnapshot:
                case DatabaseOptionKind.Encryption:
                case DatabaseOptionKind.HonorBrokerPriority:
                case DatabaseOptionKind.CursorDefault:
                case DatabaseOptionKind.Recovery:
                case DatabaseOptionKind.PageVerify:
                case DatabaseOptionKind.Parameterization:
                    // A span whose start and end are the same token is widened by one token toward
                    // the front; a span already longer than one token is not touched.
                    if (fragment.StartTokenIsEndToken())
                        fragment.ShiftFragmentStartBackByOne();
                    break;
                case DatabaseOptionKind.FileStream:
                case DatabaseOptionKind.Containment:
                    fragment.FixUpOptionFragmentStart();
                    break;
                // Partner and Witness have their start moved onto their own keyword rather than
                // going through the generic option fix.
                case DatabaseOptionKind.Partner:
                    fragment.ShiftFragmentStartToToken("PARTNER");
                    break;
                case DatabaseOptionKind.Witness:
                    fragment.ShiftFragmentStartToToken("WITNESS");
                    break;
            }
        }

        public void FixUp(AlterDatabaseScopedConfigurationSetStatement fragment)
        {
            fragment.FixUpOptionFragmentEnd();
        }

        public void FixUp(RemoteDataArchiveDatabaseOption fragment)
        {
            // Each setting gets its token information from its keyword inside the parent option;
            // setting kinds other than the three below get no token information here.
            foreach (var element in fragment.Settings)
            {
                switch (element.SettingKind)
                {
                    case RemoteDataArchiveDatabaseSettingKind.Credential:
                        element.PopulateTokenInformationForOption(fragment, "CREDENTIAL");
                        break;
                    case RemoteDataArchiveDatabaseSettingKind.FederatedServiceAccount:
                        element.PopulateTokenInformationForOption(fragment, "FEDERATED_SERVICE_ACCOUNT");
                        break;
                    case RemoteDataArchiveDatabaseSettingKind.Server:
                    {
                        element.PopulateTokenInformationForOption(fragment, "SERVER");
                        break;
                    }
                }
            }
        }
    }

    class BackupRestoreFragmentsFixUp
        : IFragmentFixUp<DeviceInfo>
        , IFragmentFixUp<BackupOption>
        , IFragmentFixUp<RestoreOption>
        , IFragmentFixUp<BackupRestoreFileInfo>
    {
        public void FixUp(DeviceInfo fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }

        public void FixUp(BackupOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }

        public void FixUp(RestoreOption fragment)
        {
            var optionKind = fragment.OptionKind;

            // A MOVE option is fixed by looking back from the fragment for the MOVE identifier;
            // every other restore option kind uses the generic option start fix.
            if (optionKind == RestoreOptionKind.Move)
            {
                var moveToToken = fragment.GetTokensBeforeFragment().FirstIdentifierToken("MOVE");
                fragment.ShiftFragmentStartToToken(moveToToken);
            }
            else
            {
                fragment.FixUpOptionFragmentStart();
            }
        }

        public void FixUp(BackupRestoreFileInfo fragment)
        {
            // Items of kind None or ReadWriteFileGroups keep their parser boundaries; all other
            // item kinds get the generic option start fix.
            switch (fragment.ItemKind)
            {
                case BackupRestoreItemKind.None:
                case BackupRestoreItemKind.ReadWriteFileGroups:
                    break;
                default:
                    fragment.FixUpOptionFragmentStart();
                    break;
            }
        }
    }

    class DialogOptionFixUp
        : IFragmentFixUp<DialogOption>
    {
        public void FixUp(DialogOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }
    
    class DropClusteredConstraintStateOptionFixUp
        : IFragmentFixUp<DropClusteredConstraintStateOption>
    {
        public void FixUp(DropClusteredConstraintStateOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }

    class EndConversationStatementFixUp
        : IFragmentFixUp<EndConversationStatement>
    {
        public void FixUp(EndConversationStatement fragment)
        {
            // The start is moved onto the END keyword token, using its token type.
            fragment.ShiftFragmentStartToToken(TSqlTokenType.End);
        }
    }

    class EventSessionFixUp
        : IFragmentFixUp<EventSessionStatement>
        , IFragmentFixUp<EventDeclaration>
        , IFragmentFixUp<TargetDeclaration>
    {
        public void FixUp(EventSessionStatement fragment)
        {
            // Statements without session options need no work, so the loop runs only when there is
            // at least one option.
            if (fragment.SessionOptions.Any())
            {
                TSqlParserToken lastToken = null;
                foreach (var sessionOption in fragment.SessionOptions)
                {
                    FixOption(sessionOption, fragment, lastToken);
                    // The last token is read after FixOption has run, so it reflects the option's
                    // corrected span. It is the first token of the reversed token list, meaning
                    // the option's final token, and it bounds where the next option's keyword
                    // search starts.
                    lastToken = sessionOption.GetTokensReversed().FirstTokenOfAnyType;
                }
            }
        }

        public void FixUp(EventDeclaration fragment)
        {
            // Event and target declarations share this rule: the start moves to whichever of ADD
            // or DROP applies.
            fragment.ShiftFragmentStartToToken(TSqlTokenType.Add, TSqlTokenType.Drop);
        }

        public void FixUp(TargetDeclaration fragment)
        {
            fragment.ShiftFragmentStartToToken(TSqlTokenType.Add, TSqlTokenType.Drop);
        }

        static void FixOption(SessionOption sessionOption, EventSessionStatement fragment, TSqlParserToken lastToken)
        {
            switch (sessionOption.OptionKind)
            {
                // The option keyword is searched from after the previous option, or from the
                // statement start for the first option, and the span is built from that keyword.
                case SessionOptionKind.EventRetention:
                    // Start token for event_retention_mode
                    var tokenProvider = GetTokenProvider(fragment, lastToken);
                    var eventRetentionToken = tokenProvider.FirstIdentifierToken("EVENT_RETENTION_MODE");

                    sessionOption.PopulateTokenInformationForOption(fragment, eventRetentionToken);
                    break;
                case SessionOptionKind.MaxDispatchLatency:
                    // Start token for max_dispatch_latency
                    var eventMemPartitionToken = GetTokenProvider(fragment, lastToken).FirstIdentifierToken("MAX_DISPATCH_LATENCY");

                    // Whether the latency is infinite decides the span's end. An infinite latency
                    // uses the keyword-based option span, and a finite one ends at the SECONDS
                    // unit.
                    var maxDispatchLatencyOption = (MaxDispatchLatencySessionOption) sessionOption;
                    if (maxDispatchLatencyOption.IsInfinite)
                    {
                        sessionOption.PopulateTokenInformationForOption(fragment, eventMemPartitionToken);
                    }
                    else
                    {
                        // End token 'seconds' after 'max_dispatch_latency'
                        var lastOptionToken = fragment.GetTokensAfterToken(eventMemPartitionToken, false).FirstIdentifierToken("SECONDS");

                        // The option span runs from the MAX_DISPATCH_LATENCY identifier through
                        // the first SECONDS identifier after it.
                        sessionOption.PopulateTokenInformationFromTokenRange(new TokenRange(eventMemPartitionToken, lastOptionToken));
                    }

                    break;
                case SessionOptionKind.MemoryPartition:
                    var eventPartitionToken = GetTokenProvider(fragment, lastToken).FirstIdentifierToken("MEMORY_PARTITION_MODE");

                    sessionOption.PopulateTokenInformationForOption(fragment, eventPartitionToken);
                    break;
                // Session option kinds without a keyword case of their own go through the generic
                // option start fix.
                default:
                    sessionOption.FixUpOptionFragmentStart();
                    break;
            }
        }

        /// <summary>
        /// Picks the tokens to search. With no previous option it returns all tokens of the
        /// statement. Otherwise it returns the tokens after the previous option's last token, so
        /// for options A then B, B's keyword is looked for only past A.
        /// </summary>
        static IFluentTokenProvider GetTokenProvider(TSqlFragment fragment, TSqlParserToken lastToken)
        {
            if (lastToken == null)
                return fragment.GetTokens();
            return fragment.GetTokensAfterToken(lastToken, true);
        }
    }

    class ExecuteContextFixUp
        : IFragmentFixUp<ExecuteContext>
    {
        public void FixUp(ExecuteContext fragment)
        {
            // An execute context without a principal gets no start fix and keeps its parser
            // boundaries.
            if (fragment.Principal != null)
            {
                fragment.FixUpOptionFragmentStart();
            }
        }
    }

    class ExistsPredicateFixUp
        : IFragmentFixUp<ExistsPredicate>
    {
        public void FixUp(ExistsPredicate fragment)
        {
            // The predicate's start is moved onto the EXISTS keyword token.
            fragment.ShiftFragmentStartToToken(TSqlTokenType.Exists);
        }
    }

    class ExternalDataSourceOptionFixUp
        : IFragmentFixUp<ExternalDataSourceOption>
    {
        public void FixUp(ExternalDataSourceOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }

    class FileDeclarationOptionFixUp
        : IFragmentFixUp<FileDeclarationOption>
    {
        public void FixUp(FileDeclarationOption fragment)
        {
            // File declaration options get their end adjusted, not their start.
            fragment.FixUpOptionFragmentEnd();
        }
    }

    class FullTextFragmentFixUp
        : IFragmentFixUp<FullTextIndexOption>
        , IFragmentFixUp<SetSearchPropertyListAlterFullTextIndexAction>
        , IFragmentFixUp<AddAlterFullTextIndexAction>
        , IFragmentFixUp<FullTextCatalogOption>
    {
        #region Implementation of IFragmentFixUp<in FullTextIndexOption>

        public void FixUp(FullTextIndexOption fragment)
        {
            // Only the search property list option is adjusted: its start moves to the SEARCH
            // keyword, and every other full-text index option keeps its boundaries.
            if (fragment.OptionKind == FullTextIndexOptionKind.SearchPropertyList)
                fragment.ShiftFragmentStartToToken("SEARCH");
        }

        #endregion

        #region Implementation of IFragmentFixUp<in SetSearchPropertyListAlterFullTextIndexAction>

        public void FixUp(SetSearchPropertyListAlterFullTextIndexAction fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }

        #endregion

        #region Implementation of IFragmentFixUp<in AddAlterFullTextIndexAction>

        public void FixUp(AddAlterFullTextIndexAction fragment)
        {
            // The start is always moved back by one token, with no check of the current span
            // length.
            fragment.ShiftFragmentStartBackByOne();
        }

        #endregion

        #region Implementation of IFragmentFixUp<in FullTextCatalogOption>

        public void FixUp(FullTextCatalogOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }

        #endregion
    }

    class IndexOptionFixUp
        : IFragmentFixUp<IndexOption>
    {
        public void FixUp(IndexOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }
}
