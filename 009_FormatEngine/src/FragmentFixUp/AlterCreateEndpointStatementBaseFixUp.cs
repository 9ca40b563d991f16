/*
 * Corrects the token ranges of the option fragments in CREATE or ALTER ENDPOINT statements so
 * formatting sees each option from its keyword onward. The statement-level FixUp first handles
 * listener IP protocol options written with ALL. It then hands each payload option to
 * FixPayloadOption, which dispatches on its kind to helpers that find keywords by searching the
 * statement's own token stream. Protocol option fragments go through the second FixUp, which
 * applies only the shared option-start adjustment.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class AlterCreateEndpointStatementBaseFixUp :
        IFragmentFixUp<AlterCreateEndpointStatementBase>,
        IFragmentFixUp<EndpointProtocolOption>
    {
        public void FixUp(AlterCreateEndpointStatementBase fragment)
        {
            foreach (var handler in fragment.ProtocolOptions)
            {
                var listenerOption = handler as ListenerIPEndpointProtocolOption;
                // The as-cast gives null for any other protocol option, and the null-conditional
                // comparison then yields false, so only listener options written with ALL are
                // touched.
                if (listenerOption?.IsAll == true)
                {
                    // The range is pinned to the first ALL token found among all of the
                    // statement's tokens.
                    var allToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.All);
                    listenerOption.PopulateTokenInformationFromToken(allToken);
                }
            }

            foreach (var option in fragment.PayloadOptions)
            {
                FixPayloadOption(fragment, option);
            }
        }

        private static void FixPayloadOption(TSqlFragment fragment, PayloadOption option)
        {
            // Payload option kinds not named below keep the range the parser gave them.
            switch(option.Kind)
            {
                case PayloadOptionKinds.Authentication:
                    FixAuthenticationOption(option as AuthenticationPayloadOption, fragment);
                    break;
                case PayloadOptionKinds.Encryption:
                    FixEncryptionOption(option as EncryptionPayloadOption, fragment);
                    break;
                case PayloadOptionKinds.Role:
                    FixRoleOption(fragment, option);
                    break;
                case PayloadOptionKinds.MessageForwarding:
                    FixMessageForwardingOption(fragment, option);
                    break;
                case PayloadOptionKinds.MessageForwardSize:
                    // No keyword search is done here; only the shared option-start adjustment is
                    // applied.
                    option.FixUpOptionFragmentStart();
                    break;
            }
        }

        /// <summary>
        /// The range runs from AUTHENTICATION to the method given last: the first token after
        /// WINDOWS when WINDOWS follows the certificate or stands alone, otherwise the end of the
        /// certificate name.
        /// </summary>
        private static void FixAuthenticationOption(AuthenticationPayloadOption option, TSqlFragment fragment)
        {
            var authenticationToken = fragment.GetTokens().FirstIdentifierToken("AUTHENTICATION");
            TSqlParserToken firstWindowsOrCertificateToken;
            // WINDOWS is the last method written when there is no certificate, or when the
            // certificate is tried first and a Windows protocol is also given; otherwise the
            // certificate name comes last.
            if (option.Certificate == null || (option.TryCertificateFirst && option.Protocol != AuthenticationProtocol.NotSpecified))
            {
                firstWindowsOrCertificateToken = fragment.GetTokensAfterToken("WINDOWS").FirstTokenOfAnyType;
            }
            else
            {
                // Reading the certificate's tokens in reverse makes the first hit its last token,
                // which then ends the range.
                firstWindowsOrCertificateToken = option.Certificate.GetTokensReversed().FirstTokenOfAnyType;
            }

            option.PopulateTokenInformationFromTokenRange(new Formatting.Alignment.TokenRange(authenticationToken, firstWindowsOrCertificateToken));
        }

        private static void FixEncryptionOption(EncryptionPayloadOption option, TSqlFragment fragment)
        {
            var encryptionToken = fragment.GetTokens().FirstIdentifierToken("ENCRYPTION");
            TSqlParserToken lastEncyrptionToken;

            // The end lands one token further past ENCRYPTION for each algorithm part that is
            // specified: index 1 with no algorithm, 2 with one part, 3 with both.
            if (option.AlgorithmPartOne == EncryptionAlgorithmPreference.NotSpecified)
            {
                lastEncyrptionToken = fragment.GetTokensAfterToken(encryptionToken).GetTokenAtIndex(1);
            }
            else if (option.AlgorithmPartTwo == EncryptionAlgorithmPreference.NotSpecified)
            {
                lastEncyrptionToken = fragment.GetTokensAfterToken(encryptionToken).GetTokenAtIndex(2);
            }
            else
            {
                lastEncyrptionToken = fragment.GetTokensAfterToken(encryptionToken).GetTokenAtIndex(3);
            }

            option.PopulateTokenInformationFromTokenRange(new Formatting.Alignment.TokenRange(encryptionToken, lastEncyrptionToken));
        }

        /// <summary>
        /// ROLE and MESSAGE_FORWARDING options are found by their keyword through the shared
        /// per-option helper, which searches the whole statement.
        /// </summary>
        private static void FixRoleOption(TSqlFragment fragment, PayloadOption option)
        {
            option.PopulateTokenInformationForOption(fragment, "ROLE");
        }

        private static void FixMessageForwardingOption(TSqlFragment fragment, PayloadOption option)
        {
            option.PopulateTokenInformationForOption(fragment, "MESSAGE_FORWARDING");
        }

        public void FixUp(EndpointProtocolOption fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }
    }
}
