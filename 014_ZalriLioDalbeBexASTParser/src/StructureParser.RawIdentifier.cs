/*
 * Recognizes one name token for the structure parser: either a plain Identifier or one of a long
 * list of keyword token types that may stand where a name is expected. The single method reads the
 * next token type with LA(1), builds one tree node from LT(1), consumes the token with match, and
 * passes that node back through the inherited returnAST field. When m_ObjectsOnly is set and the
 * parser is not guessing, it first stores the token's text in m_LastIdentifier. A token type with
 * no case label ends the call with NoViableAltException.
 */
using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser {
	internal partial class StructureParser : antlr.LLkParser,IStructureParser
	{


    /// <summary>
    /// Consumes exactly one token on success and none on failure, because every branch calls match
    /// once and the default branch throws before consuming anything. The method is void, so callers
    /// read the single-node tree from returnAST after it returns rather than from a return value.
    /// </summary>
    public void rawIdentifier() {		
		// Cleared first so that returnAST no longer holds the tree of whatever rule ran before. If
		// the default branch throws, returnAST is still null when the exception leaves this
		// method.
		returnAST = null;
		// Collects the nodes this rule builds. It starts with no root, so the single node that any
		// branch adds becomes the root.
		antlr.ASTPair currentAST = new antlr.ASTPair();
		// Holds the finished tree just before it is copied to returnAST. It stays null unless the
		// switch completes without throwing.
		antlr.collections.AST rawIdentifier_AST = null;
		
			// The name is stored only when inputState.guessing is zero. While guessing is above
			// zero, the parser is trying an alternative whose input may be rewound, and storing
			// the name then could leave a value from a path that is not kept. m_ObjectsOnly limits
			// the recording further, to that mode only.
			if ( (inputState.guessing==0) && (m_ObjectsOnly))
			{
				// Read before the switch, while LT(1) is still the name token; once match runs,
				// LT(1) is the token after it. The text is stored even if the type has no case
				// label and the default branch throws, so a failed call can still change
				// m_LastIdentifier. Example: an Identifier token with text Orders, objects-only
				// mode and guessing 0 set m_LastIdentifier to Orders.
				m_LastIdentifier = LT(1).getText();
			}
			
		
		// Chooses a branch by the integer token type, not by the token text. A keyword therefore
		// reaches whatever case matches the type the lexer gave it. Each label must be a distinct
		// constant, so listing a type twice fails to compile. The order of the labels has no
		// effect on which branch runs.
		switch ( LA(1) )
		{
		// The ordinary name path. Example: LA(1) is Identifier and the token text is Customer. A
		// node with type Identifier and text Customer becomes the root, the token is consumed, and
		// returnAST ends up holding that one node.
		case Identifier:
		{
			// Scoped to this case's braces. Each branch declares its own numbered variable, and no
			// case shares one with another.
			antlr.collections.AST tmp598_AST = null;
			// Built from LT(1) before match, so the node copies the name token itself. Creating it
			// after match would copy the token that follows the name.
			tmp598_AST = astFactory.create(LT(1));
			// currentAST has no root yet, so this node becomes the root and currentAST.child
			// points at it. No other node is added in this call, so the result has no children and
			// no siblings.
			astFactory.addASTChild(ref currentAST, tmp598_AST);
			// The switch has already shown that LA(1) is Identifier, so this match succeeds. Its
			// effect here is to consume the token and move the input forward by one.
			match(Identifier);
			// C# does not allow falling through to the next case, so each branch ends with break
			// and then joins the shared code after the switch.
			break;
		}
		// Each case from here on accepts a keyword token type as a name. The node keeps that
		// keyword's type: for ABORT the tree node has type ABORT, not Identifier. Code that later
		// walks the tree and checks node types must accept these keyword types wherever a name may
		// appear.
		case ABORT:
		{
			antlr.collections.AST tmp599_AST = null;
			tmp599_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp599_AST);
			match(ABORT);
			break;
		}
		// A keyword spelled with underscores arrives as one token of one type. This branch
		// consumes only that token, and the whole word becomes the text of a single node.
		case ABORT_AFTER_WAIT:
		{
			antlr.collections.AST tmp600_AST = null;
			tmp600_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp600_AST);
			match(ABORT_AFTER_WAIT);
			break;
		}
		case ABSENT:
		{
			antlr.collections.AST tmp601_AST = null;
			tmp601_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp601_AST);
			match(ABSENT);
			break;
		}
		case ACCESS:
		{
			antlr.collections.AST tmp602_AST = null;
			tmp602_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp602_AST);
			match(ACCESS);
			break;
		}
		// ACTIVATION is listed before ACTION. The labels are not in strict alphabetical order, and
		// they need not be, because switch dispatch ignores label order. A new keyword label can
		// go anywhere, provided its type appears only once.
		case ACTIVATION:
		{
			antlr.collections.AST tmp603_AST = null;
			tmp603_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp603_AST);
			match(ACTIVATION);
			break;
		}
		case ACTION:
		{
			antlr.collections.AST tmp604_AST = null;
			tmp604_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp604_AST);
			match(ACTION);
			break;
		}
		case ACTIVE:
		{
			antlr.collections.AST tmp605_AST = null;
			tmp605_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp605_AST);
			match(ACTIVE);
			break;
		}
		case ADMINISTER:
		{
			antlr.collections.AST tmp606_AST = null;
			tmp606_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp606_AST);
			match(ADMINISTER);
			break;
		}
		// AES_128, AES_192 and AES_256 are three separate token types and need three labels;
		// accepting one does not accept the others. Example: LA(1) is AES_192, so this label does
		// not match, and the AES_192 branch below builds a node of type AES_192.
		case AES_128:
		{
			antlr.collections.AST tmp607_AST = null;
			tmp607_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp607_AST);
			// The argument to match must be the same type as this case's label. If the two ever
			// differed, match would throw MismatchedTokenException even though the switch chose
			// this branch.
			match(AES_128);
			break;
		}
		case AES_192:
		{
			antlr.collections.AST tmp608_AST = null;
			tmp608_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp608_AST);
			match(AES_192);
			break;
		}
		case AES_256:
		{
			antlr.collections.AST tmp609_AST = null;
			tmp609_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp609_AST);
			match(AES_256);
			break;
		}
		case AFFINITY:
		{
			antlr.collections.AST tmp610_AST = null;
			tmp610_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp610_AST);
			match(AFFINITY);
			break;
		}
		case AFTER:
		{
			antlr.collections.AST tmp611_AST = null;
			tmp611_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp611_AST);
			match(AFTER);
			break;
		}
		case AGGREGATE:
		{
			antlr.collections.AST tmp612_AST = null;
			tmp612_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp612_AST);
			match(AGGREGATE);
			break;
		}
		case ALGORITHM:
		{
			antlr.collections.AST tmp613_AST = null;
			tmp613_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp613_AST);
			match(ALGORITHM);
			break;
		}
		case ALLOW_CONNECTIONS:
		{
			antlr.collections.AST tmp614_AST = null;
			tmp614_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp614_AST);
			match(ALLOW_CONNECTIONS);
			break;
		}
		// However long the keyword, the branch builds the same result: one leaf node carrying that
		// token's type and text, with nothing attached below it.
		case ALLOW_ENCRYPTED_VALUE_MODIFICATIONS:
		{
			antlr.collections.AST tmp615_AST = null;
			tmp615_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp615_AST);
			match(ALLOW_ENCRYPTED_VALUE_MODIFICATIONS);
			break;
		}
		case ALLOWED:
		{
			antlr.collections.AST tmp616_AST = null;
			tmp616_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp616_AST);
			match(ALLOWED);
			break;
		}
		case ALWAYS:
		{
			antlr.collections.AST tmp617_AST = null;
			tmp617_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp617_AST);
			match(ALWAYS);
			break;
		}
		case ANONYMOUS:
		{
			antlr.collections.AST tmp618_AST = null;
			tmp618_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp618_AST);
			match(ANONYMOUS);
			break;
		}
		case APPLICATION:
		{
			antlr.collections.AST tmp619_AST = null;
			tmp619_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp619_AST);
			match(APPLICATION);
			break;
		}
		case APPLY:
		{
			antlr.collections.AST tmp620_AST = null;
			tmp620_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp620_AST);
			match(APPLY);
			break;
		}
		// Function-name keywords listed here are taken only as a single name token. Any opening
		// parenthesis or arguments that follow are left unconsumed in the input, and the caller
		// parses them.
		case APPROX_PERCENTILE_CONT:
		{
			antlr.collections.AST tmp621_AST = null;
			tmp621_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp621_AST);
			match(APPROX_PERCENTILE_CONT);
			break;
		}
		case APPROX_PERCENTILE_DISC:
		{
			antlr.collections.AST tmp622_AST = null;
			tmp622_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp622_AST);
			match(APPROX_PERCENTILE_DISC);
			break;
		}
		case ASSEMBLY:
		{
			antlr.collections.AST tmp623_AST = null;
			tmp623_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp623_AST);
			match(ASSEMBLY);
			break;
		}
		case ASYMMETRIC:
		{
			antlr.collections.AST tmp624_AST = null;
			tmp624_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp624_AST);
			match(ASYMMETRIC);
			break;
		}
		case ASYNCHRONOUS_COMMIT:
		{
			antlr.collections.AST tmp625_AST = null;
			tmp625_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp625_AST);
			match(ASYNCHRONOUS_COMMIT);
			break;
		}
		// Short keywords such as AT are matched by type like any other. The node's text is
		// whatever text the lexer attached to the token, so its spelling and letter case come from
		// the lexer, not from this method.
		case AT:
		{
			antlr.collections.AST tmp626_AST = null;
			tmp626_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp626_AST);
			match(AT);
			break;
		}
		case ATOMIC:
		{
			antlr.collections.AST tmp627_AST = null;
			tmp627_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp627_AST);
			match(ATOMIC);
			break;
		}
		case AUDIT:
		{
			antlr.collections.AST tmp628_AST = null;
			tmp628_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp628_AST);
			match(AUDIT);
			break;
		}
		case AUTHENTICATE:
		{
			antlr.collections.AST tmp629_AST = null;
			tmp629_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp629_AST);
			match(AUTHENTICATE);
			break;
		}
		case AUTO:
		{
			antlr.collections.AST tmp630_AST = null;
			tmp630_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp630_AST);
			match(AUTO);
			break;
		}
		case AUTOMATED_BACKUP_PREFERENCE:
		{
			antlr.collections.AST tmp631_AST = null;
			tmp631_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp631_AST);
			match(AUTOMATED_BACKUP_PREFERENCE);
			break;
		}
		case AUTOMATIC:
		{
			antlr.collections.AST tmp632_AST = null;
			tmp632_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp632_AST);
			match(AUTOMATIC);
			break;
		}
		case AVAILABILITY:
		{
			antlr.collections.AST tmp633_AST = null;
			tmp633_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp633_AST);
			match(AVAILABILITY);
			break;
		}
		case AVAILABILITY_MODE:
		{
			antlr.collections.AST tmp634_AST = null;
			tmp634_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp634_AST);
			match(AVAILABILITY_MODE);
			break;
		}
		case BACKUP_PRIORITY:
		{
			antlr.collections.AST tmp635_AST = null;
			tmp635_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp635_AST);
			match(BACKUP_PRIORITY);
			break;
		}
		case BEFORE:
		{
			antlr.collections.AST tmp636_AST = null;
			tmp636_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp636_AST);
			match(BEFORE);
			break;
		}
		// BEGIN_DIALOG is a single token type. If the lexer splits the same words into separate
		// tokens, the first of them has a different type, and this label would not match it.
		case BEGIN_DIALOG:
		{
			antlr.collections.AST tmp637_AST = null;
			tmp637_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp637_AST);
			match(BEGIN_DIALOG);
			break;
		}
		case BINDING:
		{
			antlr.collections.AST tmp638_AST = null;
			tmp638_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp638_AST);
			match(BINDING);
			break;
		}
		case BLOB_STORAGE:
		{
			antlr.collections.AST tmp639_AST = null;
			tmp639_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp639_AST);
			match(BLOB_STORAGE);
			break;
		}
		case BLOCK:
		{
			antlr.collections.AST tmp640_AST = null;
			tmp640_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp640_AST);
			match(BLOCK);
			break;
		}
		case BLOCKERS:
		{
			antlr.collections.AST tmp641_AST = null;
			tmp641_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp641_AST);
			match(BLOCKERS);
			break;
		}
		case BOTH:
		{
			antlr.collections.AST tmp642_AST = null;
			tmp642_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp642_AST);
			match(BOTH);
			break;
		}
		// Example: LA(1) is BUFFER with text buffer. The root node gets type BUFFER and text
		// buffer, one token is consumed, and LA(1) now gives the type of the following token.
		case BUFFER:
		{
			antlr.collections.AST tmp643_AST = null;
			tmp643_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp643_AST);
			match(BUFFER);
			break;
		}
		case CACHE:
		{
			antlr.collections.AST tmp644_AST = null;
			tmp644_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp644_AST);
			match(CACHE);
			break;
		}
		case CALLED:
		{
			antlr.collections.AST tmp645_AST = null;
			tmp645_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp645_AST);
			match(CALLED);
			break;
		}
		case CALLER:
		{
			antlr.collections.AST tmp646_AST = null;
			tmp646_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp646_AST);
			match(CALLER);
			break;
		}
		// When LA(1) is CAST, this branch consumes only that token and returns a CAST-typed leaf.
		// Whatever follows CAST in the input is left for the caller to parse.
		case CAST:
		{
			antlr.collections.AST tmp647_AST = null;
			tmp647_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp647_AST);
			match(CAST);
			break;
		}
		case CATALOG:
		{
			antlr.collections.AST tmp648_AST = null;
			tmp648_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp648_AST);
			match(CATALOG);
			break;
		}
		// CATCH has its own label here, and TRY has its own label further down. Each is accepted
		// as a name by itself; neither depends on the other.
		case CATCH:
		{
			antlr.collections.AST tmp649_AST = null;
			tmp649_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp649_AST);
			match(CATCH);
			break;
		}
		case CERTIFICATE:
		{
			antlr.collections.AST tmp650_AST = null;
			tmp650_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp650_AST);
			match(CERTIFICATE);
			break;
		}
		case CHAINING:
		{
			antlr.collections.AST tmp651_AST = null;
			tmp651_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp651_AST);
			match(CHAINING);
			break;
		}
		case CHANGE:
		{
			antlr.collections.AST tmp652_AST = null;
			tmp652_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp652_AST);
			match(CHANGE);
			break;
		}
		case CHANGES:
		{
			antlr.collections.AST tmp653_AST = null;
			tmp653_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp653_AST);
			match(CHANGES);
			break;
		}
		// CHANGE, CHANGES, CHANGE_TRACKING and CHANGE_TRACKING_CONTEXT are distinct types. The
		// dispatch compares whole types, not prefixes, so a token of type CHANGE_TRACKING goes to
		// its own label and never to CHANGE.
		case CHANGE_TRACKING:
		{
			antlr.collections.AST tmp654_AST = null;
			tmp654_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp654_AST);
			match(CHANGE_TRACKING);
			break;
		}
		case CHANGE_TRACKING_CONTEXT:
		{
			antlr.collections.AST tmp655_AST = null;
			tmp655_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp655_AST);
			match(CHANGE_TRACKING_CONTEXT);
			break;
		}
		case CLASSIFICATION:
		{
			antlr.collections.AST tmp656_AST = null;
			tmp656_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp656_AST);
			match(CLASSIFICATION);
			break;
		}
		case CLEANUP:
		{
			antlr.collections.AST tmp657_AST = null;
			tmp657_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp657_AST);
			match(CLEANUP);
			break;
		}
		case CLEAR:
		{
			antlr.collections.AST tmp658_AST = null;
			tmp658_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp658_AST);
			match(CLEAR);
			break;
		}
		case CLUSTER:
		{
			antlr.collections.AST tmp659_AST = null;
			tmp659_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp659_AST);
			match(CLUSTER);
			break;
		}
		case COLLECTION:
		{
			antlr.collections.AST tmp660_AST = null;
			tmp660_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp660_AST);
			match(COLLECTION);
			break;
		}
		// If m_ObjectsOnly was set and guessing was zero, m_LastIdentifier already holds this
		// token's text before this branch runs. This branch builds the node from the same LT(1)
		// token whose text was recorded.
		case COLUMN_ENCRYPTION_KEY:
		{
			antlr.collections.AST tmp661_AST = null;
			tmp661_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp661_AST);
			match(COLUMN_ENCRYPTION_KEY);
			break;
		}
		case COLUMN_MASTER_KEY:
		{
			antlr.collections.AST tmp662_AST = null;
			tmp662_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp662_AST);
			match(COLUMN_MASTER_KEY);
			break;
		}
		case COLUMN_SET:
		{
			antlr.collections.AST tmp663_AST = null;
			tmp663_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp663_AST);
			match(COLUMN_SET);
			break;
		}
		case COLUMNSTORE:
		{
			antlr.collections.AST tmp664_AST = null;
			tmp664_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp664_AST);
			match(COLUMNSTORE);
			break;
		}
		case COLUMNSTORE_ARCHIVE:
		{
			antlr.collections.AST tmp665_AST = null;
			tmp665_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp665_AST);
			match(COLUMNSTORE_ARCHIVE);
			break;
		}
		case CONFIGURATION:
		{
			antlr.collections.AST tmp666_AST = null;
			tmp666_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp666_AST);
			match(CONFIGURATION);
			break;
		}
		case CONNECT:
		{
			// The tmp variable is assigned null and then immediately replaced by
			// astFactory.create. The null start has no effect on the result; the variable holds
			// the new node before addASTChild reads it.
			antlr.collections.AST tmp667_AST = null;
			tmp667_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp667_AST);
			match(CONNECT);
			break;
		}
		case CONNECTION:
		{
			antlr.collections.AST tmp668_AST = null;
			tmp668_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp668_AST);
			match(CONNECTION);
			break;
		}
		case CONNECTION_OPTIONS:
		{
			antlr.collections.AST tmp669_AST = null;
			tmp669_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp669_AST);
			match(CONNECTION_OPTIONS);
			break;
		}
		case CONTAINED:
		{
			antlr.collections.AST tmp670_AST = null;
			tmp670_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp670_AST);
			match(CONTAINED);
			break;
		}
		case CONTAINS:
		{
			antlr.collections.AST tmp671_AST = null;
			tmp671_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp671_AST);
			match(CONTAINS);
			break;
		}
		case CONTAINMENT:
		{
			antlr.collections.AST tmp672_AST = null;
			tmp672_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp672_AST);
			match(CONTAINMENT);
			break;
		}
		case CONTENT:
		{
			antlr.collections.AST tmp673_AST = null;
			tmp673_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp673_AST);
			match(CONTENT);
			break;
		}
		case CONTEXT:
		{
			antlr.collections.AST tmp674_AST = null;
			tmp674_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp674_AST);
			match(CONTEXT);
			break;
		}
		case CONTRACT:
		{
			antlr.collections.AST tmp675_AST = null;
			tmp675_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp675_AST);
			match(CONTRACT);
			break;
		}
		case CONTROL:
		{
			antlr.collections.AST tmp676_AST = null;
			tmp676_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp676_AST);
			match(CONTROL);
			break;
		}
		case CONVERSATION:
		{
			antlr.collections.AST tmp677_AST = null;
			tmp677_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp677_AST);
			match(CONVERSATION);
			break;
		}
		case COUNTER:
		{
			antlr.collections.AST tmp678_AST = null;
			tmp678_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp678_AST);
			match(COUNTER);
			break;
		}
		// A three-letter keyword such as CPU follows the same path as a long one. The node's type
		// stays CPU, so later checks on node type see CPU rather than Identifier.
		case CPU:
		{
			antlr.collections.AST tmp679_AST = null;
			tmp679_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp679_AST);
			match(CPU);
			break;
		}
		case CREDENTIAL:
		{
			antlr.collections.AST tmp680_AST = null;
			tmp680_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp680_AST);
			match(CREDENTIAL);
			break;
		}
		case CRYPTOGRAPHICALLY:
		{
			antlr.collections.AST tmp681_AST = null;
			tmp681_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp681_AST);
			match(CRYPTOGRAPHICALLY);
			break;
		}
		case CYCLE:
		{
			antlr.collections.AST tmp682_AST = null;
			tmp682_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp682_AST);
			match(CYCLE);
			break;
		}
		// DATA, DATA_SOURCE, DATA_COMPRESSION and DATA_CONSISTENCY_CHECK each need their own
		// label. A name written with any one of them is accepted only because that exact type is
		// listed.
		case DATA:
		{
			antlr.collections.AST tmp683_AST = null;
			tmp683_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp683_AST);
			match(DATA);
			break;
		}
		case DATA_SOURCE:
		{
			antlr.collections.AST tmp684_AST = null;
			tmp684_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp684_AST);
			match(DATA_SOURCE);
			break;
		}
		case DATABASE_MIRRORING:
		{
			antlr.collections.AST tmp685_AST = null;
			tmp685_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp685_AST);
			match(DATABASE_MIRRORING);
			break;
		}
		case DATABASE_NAME:
		{
			antlr.collections.AST tmp686_AST = null;
			tmp686_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp686_AST);
			match(DATABASE_NAME);
			break;
		}
		case DATASPACE:
		{
			antlr.collections.AST tmp687_AST = null;
			tmp687_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp687_AST);
			match(DATASPACE);
			break;
		}
		case DATA_COMPRESSION:
		{
			antlr.collections.AST tmp688_AST = null;
			tmp688_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp688_AST);
			match(DATA_COMPRESSION);
			break;
		}
		case DATA_CONSISTENCY_CHECK:
		{
			antlr.collections.AST tmp689_AST = null;
			tmp689_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp689_AST);
			match(DATA_CONSISTENCY_CHECK);
			break;
		}
		// DATEFIRST and DATEFORMAT, and DATE_FORMAT further down, are different token types.
		// Dispatch uses the type the lexer assigned, so spellings that differ only by an
		// underscore reach different branches.
		case DATEFIRST:
		{
			antlr.collections.AST tmp690_AST = null;
			tmp690_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp690_AST);
			match(DATEFIRST);
			break;
		}
		case DATEFORMAT:
		{
			antlr.collections.AST tmp691_AST = null;
			tmp691_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp691_AST);
			match(DATEFORMAT);
			break;
		}
		case DATE_FORMAT:
		{
			antlr.collections.AST tmp692_AST = null;
			tmp692_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp692_AST);
			match(DATE_FORMAT);
			break;
		}
		// Between reading the type in the switch and calling match, nothing else consumes input.
		// The token passed to create is therefore the same token that match then consumes.
		case DB_FAILOVER:
		{
			antlr.collections.AST tmp693_AST = null;
			tmp693_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp693_AST);
			match(DB_FAILOVER);
			break;
		}
		case DDL:
		{
			antlr.collections.AST tmp694_AST = null;
			tmp694_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp694_AST);
			match(DDL);
			break;
		}
		case DECRYPTION:
		{
			antlr.collections.AST tmp695_AST = null;
			tmp695_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp695_AST);
			match(DECRYPTION);
			break;
		}
		case DEFAULT_SCHEMA:
		{
			antlr.collections.AST tmp696_AST = null;
			tmp696_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp696_AST);
			match(DEFAULT_SCHEMA);
			break;
		}
		case DEFINITION:
		{
			antlr.collections.AST tmp697_AST = null;
			tmp697_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp697_AST);
			match(DEFINITION);
			break;
		}
		case DELAYED_DURABILITY:
		{
			antlr.collections.AST tmp698_AST = null;
			tmp698_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp698_AST);
			match(DELAYED_DURABILITY);
			break;
		}
		case DELIMITEDTEXT:
		{
			antlr.collections.AST tmp699_AST = null;
			tmp699_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp699_AST);
			match(DELIMITEDTEXT);
			break;
		}
		case DELTA:
		{
			antlr.collections.AST tmp700_AST = null;
			tmp700_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp700_AST);
			match(DELTA);
			break;
		}
		case DESCRIPTION:
		{
			antlr.collections.AST tmp701_AST = null;
			tmp701_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp701_AST);
			match(DESCRIPTION);
			break;
		}
		case DETERMINISTIC:
		{
			antlr.collections.AST tmp702_AST = null;
			tmp702_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp702_AST);
			match(DETERMINISTIC);
			break;
		}
		// Example: the next token is DHCP and guessing is 1. m_LastIdentifier is left as it was,
		// but the node is still built and the token is still consumed, because only the recording
		// step checks guessing.
		case DHCP:
		{
			antlr.collections.AST tmp703_AST = null;
			tmp703_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp703_AST);
			match(DHCP);
			break;
		}
		case DIAGNOSTICS:
		{
			antlr.collections.AST tmp704_AST = null;
			tmp704_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp704_AST);
			match(DIAGNOSTICS);
			break;
		}
		case DIALOG:
		{
			antlr.collections.AST tmp705_AST = null;
			tmp705_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp705_AST);
			match(DIALOG);
			break;
		}
		case DIRECTORY_NAME:
		{
			antlr.collections.AST tmp706_AST = null;
			tmp706_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp706_AST);
			match(DIRECTORY_NAME);
			break;
		}
		case DISABLE:
		{
			antlr.collections.AST tmp707_AST = null;
			tmp707_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp707_AST);
			match(DISABLE);
			break;
		}
		case DISABLED:
		{
			antlr.collections.AST tmp708_AST = null;
			tmp708_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp708_AST);
			match(DISABLED);
			break;
		}
		case DISK:
		{
			antlr.collections.AST tmp709_AST = null;
			tmp709_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp709_AST);
			match(DISK);
			break;
		}
		case DISTRIBUTION:
		{
			antlr.collections.AST tmp710_AST = null;
			tmp710_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp710_AST);
			match(DISTRIBUTION);
			break;
		}
		case DTC_SUPPORT:
		{
			antlr.collections.AST tmp711_AST = null;
			tmp711_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp711_AST);
			match(DTC_SUPPORT);
			break;
		}
		case DUMP:
		{
			antlr.collections.AST tmp712_AST = null;
			tmp712_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp712_AST);
			match(DUMP);
			break;
		}
		case DURABILITY:
		{
			antlr.collections.AST tmp713_AST = null;
			tmp713_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp713_AST);
			match(DURABILITY);
			break;
		}
		case EDGE:
		{
			antlr.collections.AST tmp714_AST = null;
			tmp714_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp714_AST);
			match(EDGE);
			break;
		}
		// EMPTY is accepted as a name here like any listed keyword. Its node keeps the type EMPTY,
		// so anything reading the tree by type sees a keyword type where a name was written.
		case EMPTY:
		{
			antlr.collections.AST tmp715_AST = null;
			tmp715_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp715_AST);
			match(EMPTY);
			break;
		}
		case ENABLE:
		{
			antlr.collections.AST tmp716_AST = null;
			tmp716_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp716_AST);
			match(ENABLE);
			break;
		}
		case ENCODING:
		{
			antlr.collections.AST tmp717_AST = null;
			tmp717_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp717_AST);
			match(ENCODING);
			break;
		}
		case ENCRYPTED:
		{
			antlr.collections.AST tmp718_AST = null;
			tmp718_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp718_AST);
			match(ENCRYPTED);
			break;
		}
		case ENCRYPTED_VALUE:
		{
			antlr.collections.AST tmp719_AST = null;
			tmp719_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp719_AST);
			match(ENCRYPTED_VALUE);
			break;
		}
		case ENCRYPTION:
		{
			antlr.collections.AST tmp720_AST = null;
			tmp720_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp720_AST);
			match(ENCRYPTION);
			break;
		}
		case ENCRYPTION_TYPE:
		{
			antlr.collections.AST tmp721_AST = null;
			tmp721_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp721_AST);
			match(ENCRYPTION_TYPE);
			break;
		}
		case ENDPOINT:
		{
			antlr.collections.AST tmp722_AST = null;
			tmp722_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp722_AST);
			match(ENDPOINT);
			break;
		}
		case ENDPOINT_URL:
		{
			antlr.collections.AST tmp723_AST = null;
			tmp723_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp723_AST);
			match(ENDPOINT_URL);
			break;
		}
		// A token whose type is ERROR is a normal branch here and does not cause a failure. Only
		// types with no label reach the default branch.
		case ERROR:
		{
			antlr.collections.AST tmp724_AST = null;
			tmp724_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp724_AST);
			match(ERROR);
			break;
		}
		case EVENT:
		{
			antlr.collections.AST tmp725_AST = null;
			tmp725_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp725_AST);
			match(EVENT);
			break;
		}
		case EXECUTABLE:
		{
			antlr.collections.AST tmp726_AST = null;
			tmp726_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp726_AST);
			match(EXECUTABLE);
			break;
		}
		case EXTENSION:
		{
			antlr.collections.AST tmp727_AST = null;
			tmp727_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp727_AST);
			match(EXTENSION);
			break;
		}
		case EXTERNAL:
		{
			antlr.collections.AST tmp728_AST = null;
			tmp728_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp728_AST);
			match(EXTERNAL);
			break;
		}
		case FAILOVER:
		{
			antlr.collections.AST tmp729_AST = null;
			tmp729_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp729_AST);
			match(FAILOVER);
			break;
		}
		case FAILOVER_MODE:
		{
			antlr.collections.AST tmp730_AST = null;
			tmp730_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp730_AST);
			match(FAILOVER_MODE);
			break;
		}
		case FAILURE_CONDITION_LEVEL:
		{
			antlr.collections.AST tmp731_AST = null;
			tmp731_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp731_AST);
			match(FAILURE_CONDITION_LEVEL);
			break;
		}
		// FALSE is accepted as a name. The node has type FALSE and the token's text, so code that
		// walks the tree must use where the node sits, not its type alone, to tell this name apart
		// from a literal.
		case FALSE:
		{
			antlr.collections.AST tmp732_AST = null;
			tmp732_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp732_AST);
			match(FALSE);
			break;
		}
		case FAN_IN:
		{
			antlr.collections.AST tmp733_AST = null;
			tmp733_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp733_AST);
			match(FAN_IN);
			break;
		}
		case FASTFIRSTROW:
		{
			antlr.collections.AST tmp734_AST = null;
			tmp734_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp734_AST);
			match(FASTFIRSTROW);
			break;
		}
		case FIELD_TERMINATOR:
		{
			antlr.collections.AST tmp735_AST = null;
			tmp735_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp735_AST);
			match(FIELD_TERMINATOR);
			break;
		}
		case FILEGROUP:
		{
			antlr.collections.AST tmp736_AST = null;
			tmp736_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp736_AST);
			match(FILEGROUP);
			break;
		}
		case FILENAME:
		{
			antlr.collections.AST tmp737_AST = null;
			tmp737_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp737_AST);
			match(FILENAME);
			break;
		}
		case FILESTREAM:
		{
			antlr.collections.AST tmp738_AST = null;
			tmp738_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp738_AST);
			match(FILESTREAM);
			break;
		}
		case FILETABLE:
		{
			antlr.collections.AST tmp739_AST = null;
			tmp739_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp739_AST);
			match(FILETABLE);
			break;
		}
		case FILETABLE_DIRECTORY:
		{
			antlr.collections.AST tmp740_AST = null;
			tmp740_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp740_AST);
			match(FILETABLE_DIRECTORY);
			break;
		}
		case FILETABLE_COLLATE_FILENAME:
		{
			antlr.collections.AST tmp741_AST = null;
			tmp741_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp741_AST);
			match(FILETABLE_COLLATE_FILENAME);
			break;
		}
		// One of the longest keywords in the list. It is still one token, consumed with one match
		// call, and it produces one leaf whose text is the full keyword.
		case FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME:
		{
			antlr.collections.AST tmp742_AST = null;
			tmp742_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp742_AST);
			match(FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME);
			break;
		}
		case FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME:
		{
			antlr.collections.AST tmp743_AST = null;
			tmp743_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp743_AST);
			match(FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME);
			break;
		}
		case FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME:
		{
			antlr.collections.AST tmp744_AST = null;
			tmp744_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp744_AST);
			match(FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME);
			break;
		}
		case FILETABLE_NAMESPACE:
		{
			antlr.collections.AST tmp745_AST = null;
			tmp745_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp745_AST);
			match(FILETABLE_NAMESPACE);
			break;
		}
		case FILE_FORMAT:
		{
			antlr.collections.AST tmp746_AST = null;
			tmp746_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp746_AST);
			match(FILE_FORMAT);
			break;
		}
		case FILTER:
		{
			antlr.collections.AST tmp747_AST = null;
			tmp747_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp747_AST);
			match(FILTER);
			break;
		}
		case FILTER_PREDICATE:
		{
			antlr.collections.AST tmp748_AST = null;
			tmp748_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp748_AST);
			match(FILTER_PREDICATE);
			break;
		}
		case FIRST:
		{
			antlr.collections.AST tmp749_AST = null;
			tmp749_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp749_AST);
			match(FIRST);
			break;
		}
		case FIRST_ROW:
		{
			antlr.collections.AST tmp750_AST = null;
			tmp750_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp750_AST);
			match(FIRST_ROW);
			break;
		}
		case FIRST_VALUE:
		{
			antlr.collections.AST tmp751_AST = null;
			tmp751_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp751_AST);
			match(FIRST_VALUE);
			break;
		}
		case FOLLOWING:
		{
			antlr.collections.AST tmp752_AST = null;
			tmp752_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp752_AST);
			match(FOLLOWING);
			break;
		}
		// FORCE, FORCED, FORCESEEK, FORCESCAN and FORCE_FAILOVER_ALLOW_DATA_LOSS are separate
		// types. Each is accepted only through its own label, and the switch treats them as
		// unrelated integers.
		case FORCE:
		{
			antlr.collections.AST tmp753_AST = null;
			tmp753_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp753_AST);
			match(FORCE);
			break;
		}
		case FORCE_FAILOVER_ALLOW_DATA_LOSS:
		{
			antlr.collections.AST tmp754_AST = null;
			tmp754_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp754_AST);
			match(FORCE_FAILOVER_ALLOW_DATA_LOSS);
			break;
		}
		case FORCED:
		{
			antlr.collections.AST tmp755_AST = null;
			tmp755_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp755_AST);
			match(FORCED);
			break;
		}
		case FORCESEEK:
		{
			antlr.collections.AST tmp756_AST = null;
			tmp756_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp756_AST);
			match(FORCESEEK);
			break;
		}
		case FORCESCAN:
		{
			antlr.collections.AST tmp757_AST = null;
			tmp757_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp757_AST);
			match(FORCESCAN);
			break;
		}
		case FORMAT:
		{
			antlr.collections.AST tmp758_AST = null;
			tmp758_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp758_AST);
			match(FORMAT);
			break;
		}
		case FORMAT_OPTIONS:
		{
			antlr.collections.AST tmp759_AST = null;
			tmp759_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp759_AST);
			match(FORMAT_OPTIONS);
			break;
		}
		case FORMAT_TYPE:
		{
			antlr.collections.AST tmp760_AST = null;
			tmp760_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp760_AST);
			match(FORMAT_TYPE);
			break;
		}
		case FULLTEXT:
		{
			antlr.collections.AST tmp761_AST = null;
			tmp761_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp761_AST);
			match(FULLTEXT);
			break;
		}
		case FULLSCAN:
		{
			antlr.collections.AST tmp762_AST = null;
			tmp762_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp762_AST);
			match(FULLSCAN);
			break;
		}
		// Unit keywords such as GB, and KB and MB below, become name nodes here. A number written
		// just before them is not consumed by this method.
		case GB:
		{
			antlr.collections.AST tmp763_AST = null;
			tmp763_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp763_AST);
			match(GB);
			break;
		}
		case GET:
		{
			antlr.collections.AST tmp764_AST = null;
			tmp764_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp764_AST);
			match(GET);
			break;
		}
		case GENERATED:
		{
			antlr.collections.AST tmp765_AST = null;
			tmp765_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp765_AST);
			match(GENERATED);
			break;
		}
		case GOVERNOR:
		{
			antlr.collections.AST tmp766_AST = null;
			tmp766_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp766_AST);
			match(GOVERNOR);
			break;
		}
		case HADOOP:
		{
			antlr.collections.AST tmp767_AST = null;
			tmp767_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp767_AST);
			match(HADOOP);
			break;
		}
		case HADR:
		{
			antlr.collections.AST tmp768_AST = null;
			tmp768_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp768_AST);
			match(HADR);
			break;
		}
		// Example: LA(1) is HASH. The branch builds a HASH-typed leaf from LT(1), consumes it,
		// breaks out, and the shared code after the switch copies the root into returnAST.
		case HASH:
		{
			antlr.collections.AST tmp769_AST = null;
			tmp769_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp769_AST);
			match(HASH);
			break;
		}
		case HEALTH_CHECK_TIMEOUT:
		{
			antlr.collections.AST tmp770_AST = null;
			tmp770_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp770_AST);
			match(HEALTH_CHECK_TIMEOUT);
			break;
		}
		case HIDDEN:
		{
			antlr.collections.AST tmp771_AST = null;
			tmp771_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp771_AST);
			match(HIDDEN);
			break;
		}
		case HINT:
		{
			antlr.collections.AST tmp772_AST = null;
			tmp772_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp772_AST);
			match(HINT);
			break;
		}
		case HISTORY_RETENTION_PERIOD:
		{
			antlr.collections.AST tmp773_AST = null;
			tmp773_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp773_AST);
			match(HISTORY_RETENTION_PERIOD);
			break;
		}
		case HISTORY_TABLE:
		{
			antlr.collections.AST tmp774_AST = null;
			tmp774_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp774_AST);
			match(HISTORY_TABLE);
			break;
		}
		case HTTP:
		{
			antlr.collections.AST tmp775_AST = null;
			tmp775_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp775_AST);
			match(HTTP);
			break;
		}
		// IIF is accepted as a single name token. Any argument list that follows is left in the
		// input, because the branch calls match only once.
		case IIF:
		{
			antlr.collections.AST tmp776_AST = null;
			tmp776_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp776_AST);
			match(IIF);
			break;
		}
		case IDENTITY_CACHE:
		{
			antlr.collections.AST tmp777_AST = null;
			tmp777_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp777_AST);
			match(IDENTITY_CACHE);
			break;
		}
		// IGNORE, IGNORE_CONSTRAINTS and IGNORE_TRIGGERS each have a label. Removing one label
		// would send that token type to the default branch, which throws NoViableAltException.
		case IGNORE:
		{
			antlr.collections.AST tmp778_AST = null;
			tmp778_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp778_AST);
			match(IGNORE);
			break;
		}
		case IGNORE_CONSTRAINTS:
		{
			antlr.collections.AST tmp779_AST = null;
			tmp779_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp779_AST);
			match(IGNORE_CONSTRAINTS);
			break;
		}
		case IGNORE_TRIGGERS:
		{
			antlr.collections.AST tmp780_AST = null;
			tmp780_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp780_AST);
			match(IGNORE_TRIGGERS);
			break;
		}
		case IMPERSONATE:
		{
			antlr.collections.AST tmp781_AST = null;
			tmp781_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp781_AST);
			match(IMPERSONATE);
			break;
		}
		case INCLUDE:
		{
			antlr.collections.AST tmp782_AST = null;
			tmp782_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp782_AST);
			match(INCLUDE);
			break;
		}
		case INCREMENT:
		{
			antlr.collections.AST tmp783_AST = null;
			tmp783_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp783_AST);
			match(INCREMENT);
			break;
		}
		case INCREMENTAL:
		{
			antlr.collections.AST tmp784_AST = null;
			tmp784_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp784_AST);
			match(INCREMENTAL);
			break;
		}
		case INFINITE:
		{
			antlr.collections.AST tmp785_AST = null;
			tmp785_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp785_AST);
			match(INFINITE);
			break;
		}
		case INFORMATION_TYPE:
		{
			antlr.collections.AST tmp786_AST = null;
			tmp786_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp786_AST);
			match(INFORMATION_TYPE);
			break;
		}
		case INFORMATION_TYPE_ID:
		{
			antlr.collections.AST tmp787_AST = null;
			tmp787_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp787_AST);
			match(INFORMATION_TYPE_ID);
			break;
		}
		case INITIATOR:
		{
			antlr.collections.AST tmp788_AST = null;
			tmp788_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp788_AST);
			match(INITIATOR);
			break;
		}
		case INLINE:
		{
			antlr.collections.AST tmp789_AST = null;
			tmp789_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp789_AST);
			match(INLINE);
			break;
		}
		// A short keyword such as IP takes the same steps as every other branch: build a node from
		// LT(1), add it to currentAST, consume the token, then leave the switch.
		case IP:
		{
			antlr.collections.AST tmp790_AST = null;
			tmp790_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp790_AST);
			match(IP);
			break;
		}
		case JOB:
		{
			antlr.collections.AST tmp791_AST = null;
			tmp791_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp791_AST);
			match(JOB);
			break;
		}
		case JSON:
		{
			antlr.collections.AST tmp792_AST = null;
			tmp792_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp792_AST);
			match(JSON);
			break;
		}
		case JSON_OBJECT:
		{
			antlr.collections.AST tmp793_AST = null;
			tmp793_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp793_AST);
			match(JSON_OBJECT);
			break;
		}
		// Example: the next token has type KB and text kb. The result is one node with type KB and
		// text kb, and currentAST.root refers to that node when the switch ends.
		case KB:
		{
			antlr.collections.AST tmp794_AST = null;
			tmp794_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp794_AST);
			match(KB);
			break;
		}
		case KEEPDEFAULTS:
		{
			antlr.collections.AST tmp795_AST = null;
			tmp795_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp795_AST);
			match(KEEPDEFAULTS);
			break;
		}
		case KEEPIDENTITY:
		{
			antlr.collections.AST tmp796_AST = null;
			tmp796_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp796_AST);
			match(KEEPIDENTITY);
			break;
		}
		case KEY_PATH:
		{
			antlr.collections.AST tmp797_AST = null;
			tmp797_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp797_AST);
			match(KEY_PATH);
			break;
		}
		case KEY_STORE_PROVIDER_NAME:
		{
			antlr.collections.AST tmp798_AST = null;
			tmp798_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp798_AST);
			match(KEY_STORE_PROVIDER_NAME);
			break;
		}
		case LABEL:
		{
			antlr.collections.AST tmp799_AST = null;
			tmp799_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp799_AST);
			match(LABEL);
			break;
		}
		case LABEL_ID:
		{
			antlr.collections.AST tmp800_AST = null;
			tmp800_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp800_AST);
			match(LABEL_ID);
			break;
		}
		// LAG, LEAD, FIRST_VALUE and LAST_VALUE are each listed. Each is accepted only as a bare
		// name token, and any arguments after it are not parsed by this method.
		case LAG:
		{
			antlr.collections.AST tmp801_AST = null;
			tmp801_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp801_AST);
			match(LAG);
			break;
		}
		case LANGUAGE:
		{
			antlr.collections.AST tmp802_AST = null;
			tmp802_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp802_AST);
			match(LANGUAGE);
			break;
		}
		case LAST_VALUE:
		{
			antlr.collections.AST tmp803_AST = null;
			tmp803_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp803_AST);
			match(LAST_VALUE);
			break;
		}
		case LEAD:
		{
			antlr.collections.AST tmp804_AST = null;
			tmp804_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp804_AST);
			match(LEAD);
			break;
		}
		case LEADING:
		{
			antlr.collections.AST tmp805_AST = null;
			tmp805_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp805_AST);
			match(LEADING);
			break;
		}
		case LEDGER:
		{
			antlr.collections.AST tmp806_AST = null;
			tmp806_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp806_AST);
			match(LEDGER);
			break;
		}
		case LEGACY_CARDINALITY_ESTIMATION:
		{
			antlr.collections.AST tmp807_AST = null;
			tmp807_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp807_AST);
			match(LEGACY_CARDINALITY_ESTIMATION);
			break;
		}
		case LIBRARY:
		{
			antlr.collections.AST tmp808_AST = null;
			tmp808_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp808_AST);
			match(LIBRARY);
			break;
		}
		case LIFETIME:
		{
			antlr.collections.AST tmp809_AST = null;
			tmp809_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp809_AST);
			match(LIFETIME);
			break;
		}
		case LINKED:
		{
			antlr.collections.AST tmp810_AST = null;
			tmp810_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp810_AST);
			match(LINKED);
			break;
		}
		case LIST:
		{
			antlr.collections.AST tmp811_AST = null;
			tmp811_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp811_AST);
			match(LIST);
			break;
		}
		case LISTENER:
		{
			antlr.collections.AST tmp812_AST = null;
			tmp812_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp812_AST);
			match(LISTENER);
			break;
		}
		// After match in any branch, LA(1) reports the type of the token following the name. This
		// method does not look at that next token.
		case LOAD:
		{
			antlr.collections.AST tmp813_AST = null;
			tmp813_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp813_AST);
			match(LOAD);
			break;
		}
		case LOCAL:
		{
			antlr.collections.AST tmp814_AST = null;
			tmp814_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp814_AST);
			match(LOCAL);
			break;
		}
		case LOCATION:
		{
			antlr.collections.AST tmp815_AST = null;
			tmp815_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp815_AST);
			match(LOCATION);
			break;
		}
		case LOG:
		{
			antlr.collections.AST tmp816_AST = null;
			tmp816_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp816_AST);
			match(LOG);
			break;
		}
		case LOGIN:
		{
			antlr.collections.AST tmp817_AST = null;
			tmp817_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp817_AST);
			match(LOGIN);
			break;
		}
		case MANUAL:
		{
			antlr.collections.AST tmp818_AST = null;
			tmp818_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp818_AST);
			match(MANUAL);
			break;
		}
		case MASK:
		{
			antlr.collections.AST tmp819_AST = null;
			tmp819_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp819_AST);
			match(MASK);
			break;
		}
		case MASKED:
		{
			antlr.collections.AST tmp820_AST = null;
			tmp820_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp820_AST);
			match(MASKED);
			break;
		}
		case MASTER:
		{
			antlr.collections.AST tmp821_AST = null;
			tmp821_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp821_AST);
			match(MASTER);
			break;
		}
		case MATCH:
		{
			antlr.collections.AST tmp822_AST = null;
			tmp822_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp822_AST);
			match(MATCH);
			break;
		}
		// MAX is accepted as a name here, and the node keeps type MAX. A caller that expects an
		// Identifier-typed node after this rule must also allow MAX and the other listed types.
		case MAX:
		{
			antlr.collections.AST tmp823_AST = null;
			tmp823_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp823_AST);
			match(MAX);
			break;
		}
		case MAXDOP:
		{
			antlr.collections.AST tmp824_AST = null;
			tmp824_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp824_AST);
			match(MAXDOP);
			break;
		}
		case MAXLENGTH:
		{
			antlr.collections.AST tmp825_AST = null;
			tmp825_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp825_AST);
			match(MAXLENGTH);
			break;
		}
		case MAX_DURATION:
		{
			antlr.collections.AST tmp826_AST = null;
			tmp826_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp826_AST);
			match(MAX_DURATION);
			break;
		}
		case MAX_FILES:
		{
			antlr.collections.AST tmp827_AST = null;
			tmp827_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp827_AST);
			match(MAX_FILES);
			break;
		}
		case MAX_GRANT_PERCENT:
		{
			antlr.collections.AST tmp828_AST = null;
			tmp828_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp828_AST);
			match(MAX_GRANT_PERCENT);
			break;
		}
		case MAX_QUEUE_READERS:
		{
			antlr.collections.AST tmp829_AST = null;
			tmp829_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp829_AST);
			match(MAX_QUEUE_READERS);
			break;
		}
		case MAX_SIZE:
		{
			antlr.collections.AST tmp830_AST = null;
			tmp830_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp830_AST);
			match(MAX_SIZE);
			break;
		}
		case MAXVALUE:
		{
			antlr.collections.AST tmp831_AST = null;
			tmp831_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp831_AST);
			match(MAXVALUE);
			break;
		}
		// MB has its own label and is matched by type, as are KB and GB. Two tokens with the same
		// text but different types would be handled by the label for each type.
		case MB:
		{
			antlr.collections.AST tmp832_AST = null;
			tmp832_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp832_AST);
			match(MB);
			break;
		}
		case MEMBER:
		{
			antlr.collections.AST tmp833_AST = null;
			tmp833_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp833_AST);
			match(MEMBER);
			break;
		}
		case MEMORY_OPTIMIZED:
		{
			antlr.collections.AST tmp834_AST = null;
			tmp834_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp834_AST);
			match(MEMORY_OPTIMIZED);
			break;
		}
		case MEMORY_OPTIMIZED_DATA:
		{
			antlr.collections.AST tmp835_AST = null;
			tmp835_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp835_AST);
			match(MEMORY_OPTIMIZED_DATA);
			break;
		}
		case MESSAGE:
		{
			antlr.collections.AST tmp836_AST = null;
			tmp836_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp836_AST);
			match(MESSAGE);
			break;
		}
		case MIGRATION_STATE:
		{
			antlr.collections.AST tmp837_AST = null;
			tmp837_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp837_AST);
			match(MIGRATION_STATE);
			break;
		}
		case MIN_GRANT_PERCENT:
		{
			antlr.collections.AST tmp838_AST = null;
			tmp838_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp838_AST);
			match(MIN_GRANT_PERCENT);
			break;
		}
		case MINUTES:
		{
			antlr.collections.AST tmp839_AST = null;
			tmp839_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp839_AST);
			match(MINUTES);
			break;
		}
		case MINVALUE:
		{
			antlr.collections.AST tmp840_AST = null;
			tmp840_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp840_AST);
			match(MINVALUE);
			break;
		}
		case MIRROR:
		{
			antlr.collections.AST tmp841_AST = null;
			tmp841_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp841_AST);
			match(MIRROR);
			break;
		}
		case MODEL:
		{
			antlr.collections.AST tmp842_AST = null;
			tmp842_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp842_AST);
			match(MODEL);
			break;
		}
		case MODIFY:
		{
			antlr.collections.AST tmp843_AST = null;
			tmp843_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp843_AST);
			match(MODIFY);
			break;
		}
		// NAME is a keyword token type here. The node built from it has type NAME and the token's
		// text; node type and text are separate values.
		case NAME:
		{
			antlr.collections.AST tmp844_AST = null;
			tmp844_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp844_AST);
			match(NAME);
			break;
		}
		case NATIVE_COMPILATION:
		{
			antlr.collections.AST tmp845_AST = null;
			tmp845_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp845_AST);
			match(NATIVE_COMPILATION);
			break;
		}
		case NEXT:
		{
			antlr.collections.AST tmp846_AST = null;
			tmp846_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp846_AST);
			match(NEXT);
			break;
		}
		// NO is accepted as a name. A token sequence that begins with NO still consumes only that
		// first token in this method, and the rest is left for the caller.
		case NO:
		{
			antlr.collections.AST tmp847_AST = null;
			tmp847_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp847_AST);
			match(NO);
			break;
		}
		case NODE:
		{
			antlr.collections.AST tmp848_AST = null;
			tmp848_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp848_AST);
			match(NODE);
			break;
		}
		case NOLOCK:
		{
			antlr.collections.AST tmp849_AST = null;
			tmp849_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp849_AST);
			match(NOLOCK);
			break;
		}
		case NOEXPAND:
		{
			antlr.collections.AST tmp850_AST = null;
			tmp850_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp850_AST);
			match(NOEXPAND);
			break;
		}
		// Example: LA(1) is NONE with text none, guessing 0 and m_ObjectsOnly true.
		// m_LastIdentifier becomes none, a NONE-typed root is built, and returnAST holds it when
		// the method returns.
		case NONE:
		{
			antlr.collections.AST tmp851_AST = null;
			tmp851_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp851_AST);
			match(NONE);
			break;
		}
		case NON_TRANSACTED_ACCESS:
		{
			antlr.collections.AST tmp852_AST = null;
			tmp852_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp852_AST);
			match(NON_TRANSACTED_ACCESS);
			break;
		}
		case NOTIFICATION:
		{
			antlr.collections.AST tmp853_AST = null;
			tmp853_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp853_AST);
			match(NOTIFICATION);
			break;
		}
		case NOTIFICATIONS:
		{
			antlr.collections.AST tmp854_AST = null;
			tmp854_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp854_AST);
			match(NOTIFICATIONS);
			break;
		}
		case NORECOMPUTE:
		{
			antlr.collections.AST tmp855_AST = null;
			tmp855_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp855_AST);
			match(NORECOMPUTE);
			break;
		}
		case NO_ENCRYPTION:
		{
			antlr.collections.AST tmp856_AST = null;
			tmp856_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp856_AST);
			match(NO_ENCRYPTION);
			break;
		}
		case NOWAIT:
		{
			antlr.collections.AST tmp857_AST = null;
			tmp857_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp857_AST);
			match(NOWAIT);
			break;
		}
		// NULLS is listed as a keyword that may serve as a name. Only the types that have labels
		// in this switch are accepted, so any other keyword type ends in the default branch.
		case NULLS:
		{
			antlr.collections.AST tmp858_AST = null;
			tmp858_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp858_AST);
			match(NULLS);
			break;
		}
		case NUMANODE:
		{
			antlr.collections.AST tmp859_AST = null;
			tmp859_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp859_AST);
			// Both this case label and this match call name NUMANODE. Keeping each branch's label
			// and match argument the same is what makes match succeed instead of throwing
			// MismatchedTokenException.
			match(NUMANODE);
			break;
		}
		case OBJECT:
		{
			antlr.collections.AST tmp860_AST = null;
			tmp860_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp860_AST);
			match(OBJECT);
			break;
		}
		case OBJECT_NAME:
		{
			antlr.collections.AST tmp861_AST = null;
			tmp861_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp861_AST);
			match(OBJECT_NAME);
			break;
		}
		case OFF_WITHOUT_DATA_RECOVERY:
		{
			antlr.collections.AST tmp862_AST = null;
			tmp862_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp862_AST);
			match(OFF_WITHOUT_DATA_RECOVERY);
			break;
		}
		case OFFLINE:
		{
			antlr.collections.AST tmp863_AST = null;
			tmp863_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp863_AST);
			match(OFFLINE);
			break;
		}
		case OFFSET:
		{
			antlr.collections.AST tmp864_AST = null;
			tmp864_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp864_AST);
			match(OFFSET);
			break;
		}
		case ONLINE:
		{
			antlr.collections.AST tmp865_AST = null;
			tmp865_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp865_AST);
			match(ONLINE);
			break;
		}
		case ONLY:
		{
			antlr.collections.AST tmp866_AST = null;
			tmp866_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp866_AST);
			match(ONLY);
			break;
		}
		case OPENJSON:
		{
			antlr.collections.AST tmp867_AST = null;
			tmp867_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp867_AST);
			match(OPENJSON);
			break;
		}
		case OPERATIONS:
		{
			antlr.collections.AST tmp868_AST = null;
			tmp868_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp868_AST);
			match(OPERATIONS);
			break;
		}
		case ORC:
		{
			antlr.collections.AST tmp869_AST = null;
			tmp869_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp869_AST);
			match(ORC);
			break;
		}
		// OUT, OUTBOUND and OUTPUT are distinct types, each with its own branch. A token of type
		// OUTPUT never reaches the OUT branch, because switch compares whole values.
		case OUT:
		{
			antlr.collections.AST tmp870_AST = null;
			tmp870_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp870_AST);
			match(OUT);
			break;
		}
		case OUTBOUND:
		{
			antlr.collections.AST tmp871_AST = null;
			tmp871_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp871_AST);
			match(OUTBOUND);
			break;
		}
		case OUTPUT:
		{
			antlr.collections.AST tmp872_AST = null;
			tmp872_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp872_AST);
			match(OUTPUT);
			break;
		}
		case OWNER:
		{
			antlr.collections.AST tmp873_AST = null;
			tmp873_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp873_AST);
			match(OWNER);
			break;
		}
		case OWNERSHIP:
		{
			antlr.collections.AST tmp874_AST = null;
			tmp874_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp874_AST);
			match(OWNERSHIP);
			break;
		}
		case PAGE:
		{
			antlr.collections.AST tmp875_AST = null;
			tmp875_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp875_AST);
			match(PAGE);
			break;
		}
		case PAGLOCK:
		{
			antlr.collections.AST tmp876_AST = null;
			tmp876_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp876_AST);
			match(PAGLOCK);
			break;
		}
		case PARAMETER_SNIFFING:
		{
			antlr.collections.AST tmp877_AST = null;
			tmp877_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp877_AST);
			match(PARAMETER_SNIFFING);
			break;
		}
		case PARAMETERS:
		{
			antlr.collections.AST tmp878_AST = null;
			tmp878_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp878_AST);
			match(PARAMETERS);
			break;
		}
		case PARQUET:
		{
			antlr.collections.AST tmp879_AST = null;
			tmp879_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp879_AST);
			match(PARQUET);
			break;
		}
		case PARTIAL:
		{
			antlr.collections.AST tmp880_AST = null;
			tmp880_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp880_AST);
			match(PARTIAL);
			break;
		}
		case PARTITION:
		{
			antlr.collections.AST tmp881_AST = null;
			tmp881_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp881_AST);
			match(PARTITION);
			break;
		}
		case PARTITIONS:
		{
			antlr.collections.AST tmp882_AST = null;
			tmp882_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp882_AST);
			match(PARTITIONS);
			break;
		}
		case PARSE:
		{
			antlr.collections.AST tmp883_AST = null;
			tmp883_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp883_AST);
			match(PARSE);
			break;
		}
		// PASSWORD is accepted here as an ordinary name token. Its text is copied into the node
		// and, in objects-only mode when not guessing, into m_LastIdentifier as well.
		case PASSWORD:
		{
			antlr.collections.AST tmp884_AST = null;
			tmp884_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp884_AST);
			match(PASSWORD);
			break;
		}
		case PATH:
		{
			antlr.collections.AST tmp885_AST = null;
			tmp885_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp885_AST);
			match(PATH);
			break;
		}
		case PAUSE:
		{
			antlr.collections.AST tmp886_AST = null;
			tmp886_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp886_AST);
			match(PAUSE);
			break;
		}
		case PAUSED:
		{
			antlr.collections.AST tmp887_AST = null;
			tmp887_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp887_AST);
			match(PAUSED);
			break;
		}
		case PER_DB:
		{
			antlr.collections.AST tmp888_AST = null;
			tmp888_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp888_AST);
			match(PER_DB);
			break;
		}
		case PERCENTAGE:
		{
			antlr.collections.AST tmp889_AST = null;
			tmp889_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp889_AST);
			match(PERCENTAGE);
			break;
		}
		// PERCENTILE_CONT and PERCENTILE_DISC, like the APPROX_ forms earlier, are separate
		// labels. Accepting one of them does not make the others acceptable.
		case PERCENTILE_CONT:
		{
			antlr.collections.AST tmp890_AST = null;
			tmp890_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp890_AST);
			match(PERCENTILE_CONT);
			break;
		}
		case PERCENTILE_DISC:
		{
			antlr.collections.AST tmp891_AST = null;
			tmp891_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp891_AST);
			match(PERCENTILE_DISC);
			break;
		}
		case PERFORMANCE:
		{
			antlr.collections.AST tmp892_AST = null;
			tmp892_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp892_AST);
			match(PERFORMANCE);
			break;
		}
		case PERIOD:
		{
			antlr.collections.AST tmp893_AST = null;
			tmp893_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp893_AST);
			match(PERIOD);
			break;
		}
		case POLICY:
		{
			antlr.collections.AST tmp894_AST = null;
			tmp894_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp894_AST);
			match(POLICY);
			break;
		}
		case POPULATION:
		{
			antlr.collections.AST tmp895_AST = null;
			tmp895_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp895_AST);
			match(POPULATION);
			break;
		}
		case POISON_MESSAGE_HANDLING:
		{
			antlr.collections.AST tmp896_AST = null;
			tmp896_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp896_AST);
			match(POISON_MESSAGE_HANDLING);
			break;
		}
		case POOL:
		{
			antlr.collections.AST tmp897_AST = null;
			tmp897_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp897_AST);
			match(POOL);
			break;
		}
		case PORT:
		{
			antlr.collections.AST tmp898_AST = null;
			tmp898_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp898_AST);
			match(PORT);
			break;
		}
		// If astFactory.create or addASTChild throws, match has not yet run in this branch, so the
		// name token is still unconsumed when the exception leaves the method.
		case PRECISION:
		{
			antlr.collections.AST tmp899_AST = null;
			tmp899_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp899_AST);
			match(PRECISION);
			break;
		}
		case PRECEDING:
		{
			antlr.collections.AST tmp900_AST = null;
			tmp900_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp900_AST);
			match(PRECEDING);
			break;
		}
		case PREDICATE:
		{
			antlr.collections.AST tmp901_AST = null;
			tmp901_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp901_AST);
			match(PREDICATE);
			break;
		}
		case PREDICT:
		{
			antlr.collections.AST tmp902_AST = null;
			tmp902_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp902_AST);
			match(PREDICT);
			break;
		}
		case PRIMARY_ROLE:
		{
			antlr.collections.AST tmp903_AST = null;
			tmp903_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp903_AST);
			match(PRIMARY_ROLE);
			break;
		}
		case PRIVATE:
		{
			antlr.collections.AST tmp904_AST = null;
			tmp904_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp904_AST);
			match(PRIVATE);
			break;
		}
		case PRIVILEGES:
		{
			antlr.collections.AST tmp905_AST = null;
			tmp905_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp905_AST);
			match(PRIVILEGES);
			break;
		}
		case PROCESS:
		{
			antlr.collections.AST tmp906_AST = null;
			tmp906_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp906_AST);
			match(PROCESS);
			break;
		}
		case PROCEDURE_CACHE:
		{
			antlr.collections.AST tmp907_AST = null;
			tmp907_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp907_AST);
			match(PROCEDURE_CACHE);
			break;
		}
		case PROCEDURE_NAME:
		{
			antlr.collections.AST tmp908_AST = null;
			tmp908_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp908_AST);
			match(PROCEDURE_NAME);
			break;
		}
		case PROPERTY:
		{
			antlr.collections.AST tmp909_AST = null;
			tmp909_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp909_AST);
			match(PROPERTY);
			break;
		}
		case PROPERTY_DESCRIPTION:
		{
			antlr.collections.AST tmp910_AST = null;
			tmp910_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp910_AST);
			match(PROPERTY_DESCRIPTION);
			break;
		}
		case PROPERTY_INT_ID:
		{
			antlr.collections.AST tmp911_AST = null;
			tmp911_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp911_AST);
			match(PROPERTY_INT_ID);
			break;
		}
		case PROPERTY_SET_GUID:
		{
			antlr.collections.AST tmp912_AST = null;
			tmp912_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp912_AST);
			match(PROPERTY_SET_GUID);
			break;
		}
		case PROVIDER:
		{
			antlr.collections.AST tmp913_AST = null;
			tmp913_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp913_AST);
			match(PROVIDER);
			break;
		}
		case PUSHDOWN:
		{
			antlr.collections.AST tmp914_AST = null;
			tmp914_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp914_AST);
			match(PUSHDOWN);
			break;
		}
		case QUERY:
		{
			antlr.collections.AST tmp915_AST = null;
			tmp915_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp915_AST);
			match(QUERY);
			break;
		}
		case QUERY_OPTIMIZER_HOTFIXES:
		{
			antlr.collections.AST tmp916_AST = null;
			tmp916_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp916_AST);
			match(QUERY_OPTIMIZER_HOTFIXES);
			break;
		}
		case QUEUE:
		{
			antlr.collections.AST tmp917_AST = null;
			tmp917_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp917_AST);
			match(QUEUE);
			break;
		}
		case RANDOMIZED:
		{
			antlr.collections.AST tmp918_AST = null;
			tmp918_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp918_AST);
			match(RANDOMIZED);
			break;
		}
		// Example: LA(1) is RANGE. The switch jumps straight to this branch whatever labels come
		// before it, builds a RANGE-typed node, consumes it, and returns it through returnAST.
		case RANGE:
		{
			antlr.collections.AST tmp919_AST = null;
			tmp919_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp919_AST);
			match(RANGE);
			break;
		}
		case RCFILE:
		{
			antlr.collections.AST tmp920_AST = null;
			tmp920_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp920_AST);
			match(RCFILE);
			break;
		}
		case RDBMS:
		{
			antlr.collections.AST tmp921_AST = null;
			tmp921_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp921_AST);
			match(RDBMS);
			break;
		}
		case READ_ONLY:
		{
			antlr.collections.AST tmp922_AST = null;
			tmp922_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp922_AST);
			match(READ_ONLY);
			break;
		}
		case READ_ONLY_ROUTING_LIST:
		{
			antlr.collections.AST tmp923_AST = null;
			tmp923_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp923_AST);
			match(READ_ONLY_ROUTING_LIST);
			break;
		}
		case READ_ONLY_ROUTING_URL:
		{
			antlr.collections.AST tmp924_AST = null;
			tmp924_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp924_AST);
			match(READ_ONLY_ROUTING_URL);
			break;
		}
		case READ_WRITE:
		{
			antlr.collections.AST tmp925_AST = null;
			tmp925_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp925_AST);
			match(READ_WRITE);
			break;
		}
		case READCOMMITTED:
		{
			antlr.collections.AST tmp926_AST = null;
			tmp926_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp926_AST);
			match(READCOMMITTED);
			break;
		}
		// READCOMMITTED and READCOMMITTEDLOCK are different types. One being a prefix of the other
		// has no effect on which branch runs, because the comparison is on the integer type.
		case READCOMMITTEDLOCK:
		{
			antlr.collections.AST tmp927_AST = null;
			tmp927_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp927_AST);
			match(READCOMMITTEDLOCK);
			break;
		}
		case READPAST:
		{
			antlr.collections.AST tmp928_AST = null;
			tmp928_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp928_AST);
			match(READPAST);
			break;
		}
		case READUNCOMMITTED:
		{
			antlr.collections.AST tmp929_AST = null;
			tmp929_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp929_AST);
			match(READUNCOMMITTED);
			break;
		}
		case REBUILD:
		{
			antlr.collections.AST tmp930_AST = null;
			tmp930_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp930_AST);
			match(REBUILD);
			break;
		}
		case RECEIVE:
		{
			antlr.collections.AST tmp931_AST = null;
			tmp931_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp931_AST);
			match(RECEIVE);
			break;
		}
		case RECOMPILE:
		{
			antlr.collections.AST tmp932_AST = null;
			tmp932_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp932_AST);
			match(RECOMPILE);
			break;
		}
		case REGENERATE:
		{
			antlr.collections.AST tmp933_AST = null;
			tmp933_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp933_AST);
			match(REGENERATE);
			break;
		}
		case REJECT_SAMPLE_VALUE:
		{
			antlr.collections.AST tmp934_AST = null;
			tmp934_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp934_AST);
			match(REJECT_SAMPLE_VALUE);
			break;
		}
		case REJECT_TYPE:
		{
			antlr.collections.AST tmp935_AST = null;
			tmp935_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp935_AST);
			match(REJECT_TYPE);
			break;
		}
		case REJECT_VALUE:
		{
			antlr.collections.AST tmp936_AST = null;
			tmp936_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp936_AST);
			match(REJECT_VALUE);
			break;
		}
		case RELATED_CONVERSATION:
		{
			antlr.collections.AST tmp937_AST = null;
			tmp937_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp937_AST);
			match(RELATED_CONVERSATION);
			break;
		}
		case RELATED_CONVERSATION_GROUP:
		{
			antlr.collections.AST tmp938_AST = null;
			tmp938_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp938_AST);
			match(RELATED_CONVERSATION_GROUP);
			break;
		}
		case REMOTE:
		{
			antlr.collections.AST tmp939_AST = null;
			tmp939_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp939_AST);
			match(REMOTE);
			break;
		}
		case REMOTE_DATA_ARCHIVE:
		{
			antlr.collections.AST tmp940_AST = null;
			tmp940_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp940_AST);
			match(REMOTE_DATA_ARCHIVE);
			break;
		}
		// The names tmpNNN_AST differ only by number. Each is declared in its own case block, so
		// renaming or reusing one would not affect any other branch.
		case REMOVE:
		{
			antlr.collections.AST tmp941_AST = null;
			tmp941_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp941_AST);
			match(REMOVE);
			break;
		}
		case REORGANIZE:
		{
			antlr.collections.AST tmp942_AST = null;
			tmp942_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp942_AST);
			match(REORGANIZE);
			break;
		}
		case REPEATABLEREAD:
		{
			antlr.collections.AST tmp943_AST = null;
			tmp943_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp943_AST);
			match(REPEATABLEREAD);
			break;
		}
		case REPLICA:
		{
			antlr.collections.AST tmp944_AST = null;
			tmp944_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp944_AST);
			match(REPLICA);
			break;
		}
		case REPLICATED:
		{
			antlr.collections.AST tmp945_AST = null;
			tmp945_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp945_AST);
			match(REPLICATED);
			break;
		}
		case RESAMPLE:
		{
			antlr.collections.AST tmp946_AST = null;
			tmp946_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp946_AST);
			match(RESAMPLE);
			break;
		}
		case RESET:
		{
			antlr.collections.AST tmp947_AST = null;
			tmp947_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp947_AST);
			match(RESET);
			break;
		}
		case RESOURCE:
		{
			antlr.collections.AST tmp948_AST = null;
			tmp948_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp948_AST);
			match(RESOURCE);
			break;
		}
		case RESOURCES:
		{
			antlr.collections.AST tmp949_AST = null;
			tmp949_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp949_AST);
			match(RESOURCES);
			break;
		}
		case RESOURCE_MANAGER_LOCATION:
		{
			antlr.collections.AST tmp950_AST = null;
			tmp950_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp950_AST);
			match(RESOURCE_MANAGER_LOCATION);
			break;
		}
		case RESPECT:
		{
			antlr.collections.AST tmp951_AST = null;
			tmp951_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp951_AST);
			match(RESPECT);
			break;
		}
		case RESTART:
		{
			antlr.collections.AST tmp952_AST = null;
			tmp952_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp952_AST);
			match(RESTART);
			break;
		}
		case RESULT:
		{
			antlr.collections.AST tmp953_AST = null;
			tmp953_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp953_AST);
			match(RESULT);
			break;
		}
		case RESUME:
		{
			antlr.collections.AST tmp954_AST = null;
			tmp954_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp954_AST);
			match(RESUME);
			break;
		}
		case RETENTION:
		{
			antlr.collections.AST tmp955_AST = null;
			tmp955_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp955_AST);
			match(RETENTION);
			break;
		}
		case RETURNS:
		{
			antlr.collections.AST tmp956_AST = null;
			tmp956_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp956_AST);
			match(RETURNS);
			break;
		}
		// ROLE is accepted as a name. Like every keyword branch, it produces a node whose type is
		// the keyword, so the tree keeps track of which keyword was written.
		case ROLE:
		{
			antlr.collections.AST tmp957_AST = null;
			tmp957_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp957_AST);
			match(ROLE);
			break;
		}
		case ROUND_ROBIN:
		{
			antlr.collections.AST tmp958_AST = null;
			tmp958_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp958_AST);
			match(ROUND_ROBIN);
			break;
		}
		case ROUTE:
		{
			antlr.collections.AST tmp959_AST = null;
			tmp959_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp959_AST);
			match(ROUTE);
			break;
		}
		case ROW:
		{
			antlr.collections.AST tmp960_AST = null;
			tmp960_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp960_AST);
			match(ROW);
			break;
		}
		case ROWS:
		{
			antlr.collections.AST tmp961_AST = null;
			tmp961_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp961_AST);
			match(ROWS);
			break;
		}
		case ROWLOCK:
		{
			antlr.collections.AST tmp962_AST = null;
			tmp962_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp962_AST);
			match(ROWLOCK);
			break;
		}
		// Once the switch has picked this branch, no later label is tested. The shared code after
		// the switch runs once, whichever branch was taken.
		case SAMPLE:
		{
			antlr.collections.AST tmp963_AST = null;
			tmp963_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp963_AST);
			match(SAMPLE);
			break;
		}
		case SCHEMA_AND_DATA:
		{
			antlr.collections.AST tmp964_AST = null;
			tmp964_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp964_AST);
			match(SCHEMA_AND_DATA);
			break;
		}
		case SCHEMA_ONLY:
		{
			antlr.collections.AST tmp965_AST = null;
			tmp965_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp965_AST);
			match(SCHEMA_ONLY);
			break;
		}
		case SERDE_METHOD:
		{
			antlr.collections.AST tmp966_AST = null;
			tmp966_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp966_AST);
			match(SERDE_METHOD);
			break;
		}
		case SCOPED:
		{
			antlr.collections.AST tmp967_AST = null;
			tmp967_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp967_AST);
			match(SCOPED);
			break;
		}
		case SEARCH:
		{
			antlr.collections.AST tmp968_AST = null;
			tmp968_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp968_AST);
			match(SEARCH);
			break;
		}
		case SCHEMABINDING:
		{
			antlr.collections.AST tmp969_AST = null;
			tmp969_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp969_AST);
			match(SCHEMABINDING);
			break;
		}
		case SCHEMA_NAME:
		{
			antlr.collections.AST tmp970_AST = null;
			tmp970_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp970_AST);
			match(SCHEMA_NAME);
			break;
		}
		case SCHEME:
		{
			antlr.collections.AST tmp971_AST = null;
			tmp971_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp971_AST);
			match(SCHEME);
			break;
		}
		case SCRIPT:
		{
			antlr.collections.AST tmp972_AST = null;
			tmp972_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp972_AST);
			match(SCRIPT);
			break;
		}
		case SECONDARY:
		{
			antlr.collections.AST tmp973_AST = null;
			tmp973_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp973_AST);
			match(SECONDARY);
			break;
		}
		case SECONDARY_ONLY:
		{
			antlr.collections.AST tmp974_AST = null;
			tmp974_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp974_AST);
			match(SECONDARY_ONLY);
			break;
		}
		case SECONDARY_ROLE:
		{
			antlr.collections.AST tmp975_AST = null;
			tmp975_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp975_AST);
			match(SECONDARY_ROLE);
			break;
		}
		case SECONDS:
		{
			antlr.collections.AST tmp976_AST = null;
			tmp976_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp976_AST);
			match(SECONDS);
			break;
		}
		// SECRET is treated as a name token only. This method keeps the token's text in the node
		// and, in objects-only mode, in m_LastIdentifier; it does not read or interpret that text.
		case SECRET:
		{
			antlr.collections.AST tmp977_AST = null;
			tmp977_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp977_AST);
			match(SECRET);
			break;
		}
		case SECURABLES:
		{
			antlr.collections.AST tmp978_AST = null;
			tmp978_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp978_AST);
			match(SECURABLES);
			break;
		}
		case SECURED:
		{
			antlr.collections.AST tmp979_AST = null;
			tmp979_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp979_AST);
			match(SECURED);
			break;
		}
		case SECURITY:
		{
			antlr.collections.AST tmp980_AST = null;
			tmp980_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp980_AST);
			match(SECURITY);
			break;
		}
		case SEQUENCE:
		{
			antlr.collections.AST tmp981_AST = null;
			tmp981_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp981_AST);
			match(SEQUENCE);
			break;
		}
		case SELECTIVE:
		{
			antlr.collections.AST tmp982_AST = null;
			tmp982_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp982_AST);
			match(SELECTIVE);
			break;
		}
		case SELF:
		{
			antlr.collections.AST tmp983_AST = null;
			tmp983_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp983_AST);
			match(SELF);
			break;
		}
		case SEND:
		{
			antlr.collections.AST tmp984_AST = null;
			tmp984_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp984_AST);
			match(SEND);
			break;
		}
		case SENSITIVITY:
		{
			antlr.collections.AST tmp985_AST = null;
			tmp985_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp985_AST);
			match(SENSITIVITY);
			break;
		}
		case SENT:
		{
			antlr.collections.AST tmp986_AST = null;
			tmp986_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp986_AST);
			match(SENT);
			break;
		}
		case SERIALIZABLE:
		{
			antlr.collections.AST tmp987_AST = null;
			tmp987_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp987_AST);
			match(SERIALIZABLE);
			break;
		}
		// SERVER, SERVICE and SERVICE_BROKER each need a label. Removing SERVICE_BROKER would make
		// that type reach the default branch, even though SERVICE stays listed.
		case SERVER:
		{
			antlr.collections.AST tmp988_AST = null;
			tmp988_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp988_AST);
			match(SERVER);
			break;
		}
		case SERVICE:
		{
			antlr.collections.AST tmp989_AST = null;
			tmp989_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp989_AST);
			match(SERVICE);
			break;
		}
		case SERVICE_BROKER:
		{
			antlr.collections.AST tmp990_AST = null;
			tmp990_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp990_AST);
			match(SERVICE_BROKER);
			break;
		}
		case SESSION:
		{
			antlr.collections.AST tmp991_AST = null;
			tmp991_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp991_AST);
			match(SESSION);
			break;
		}
		case SESSION_TIMEOUT:
		{
			antlr.collections.AST tmp992_AST = null;
			tmp992_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp992_AST);
			match(SESSION_TIMEOUT);
			break;
		}
		case SETS:
		{
			antlr.collections.AST tmp993_AST = null;
			tmp993_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp993_AST);
			match(SETS);
			break;
		}
		case SETTINGS:
		{
			antlr.collections.AST tmp994_AST = null;
			tmp994_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp994_AST);
			match(SETTINGS);
			break;
		}
		case SHARD_MAP_MANAGER:
		{
			antlr.collections.AST tmp995_AST = null;
			tmp995_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp995_AST);
			match(SHARD_MAP_MANAGER);
			break;
		}
		case SHARD_MAP_NAME:
		{
			antlr.collections.AST tmp996_AST = null;
			tmp996_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp996_AST);
			match(SHARD_MAP_NAME);
			break;
		}
		case SHARDED:
		{
			antlr.collections.AST tmp997_AST = null;
			tmp997_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp997_AST);
			match(SHARDED);
			break;
		}
		case SHOWPLAN:
		{
			antlr.collections.AST tmp998_AST = null;
			tmp998_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp998_AST);
			match(SHOWPLAN);
			break;
		}
		case SIGNATURE:
		{
			antlr.collections.AST tmp999_AST = null;
			tmp999_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp999_AST);
			match(SIGNATURE);
			break;
		}
		case SINGLETON:
		{
			antlr.collections.AST tmp1000_AST = null;
			tmp1000_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1000_AST);
			match(SINGLETON);
			break;
		}
		case SIZE:
		{
			antlr.collections.AST tmp1001_AST = null;
			tmp1001_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1001_AST);
			match(SIZE);
			break;
		}
		case SNAPSHOT:
		{
			antlr.collections.AST tmp1002_AST = null;
			tmp1002_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1002_AST);
			match(SNAPSHOT);
			break;
		}
		case SOAP:
		{
			antlr.collections.AST tmp1003_AST = null;
			tmp1003_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1003_AST);
			match(SOAP);
			break;
		}
		case SOURCE:
		{
			antlr.collections.AST tmp1004_AST = null;
			tmp1004_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1004_AST);
			match(SOURCE);
			break;
		}
		case SPARSE:
		{
			antlr.collections.AST tmp1005_AST = null;
			tmp1005_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1005_AST);
			match(SPARSE);
			break;
		}
		case SPATIAL:
		{
			antlr.collections.AST tmp1006_AST = null;
			tmp1006_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1006_AST);
			match(SPATIAL);
			break;
		}
		// Example: the input token SQL arrives with type SQL. The root node has type SQL, the
		// token's text is kept, and the caller receives that single node through returnAST.
		case SQL:
		{
			antlr.collections.AST tmp1007_AST = null;
			tmp1007_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1007_AST);
			match(SQL);
			break;
		}
		// Adding a new keyword-as-name means adding one more case, with a label and a match
		// argument of the same type. A type that is already listed must not be added again,
		// because duplicate labels fail to compile.
		case START:
		{
			antlr.collections.AST tmp1008_AST = null;
			tmp1008_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1008_AST);
			match(START);
			break;
		}
		case STATISTICAL_SEMANTICS:
		{
			antlr.collections.AST tmp1009_AST = null;
			tmp1009_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1009_AST);
			match(STATISTICAL_SEMANTICS);
			break;
		}
		case STATE:
		{
			antlr.collections.AST tmp1010_AST = null;
			tmp1010_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1010_AST);
			match(STATE);
			break;
		}
		case STATUS:
		{
			antlr.collections.AST tmp1011_AST = null;
			tmp1011_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1011_AST);
			match(STATUS);
			break;
		}
		case STATS_STREAM:
		{
			antlr.collections.AST tmp1012_AST = null;
			tmp1012_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1012_AST);
			match(STATS_STREAM);
			break;
		}
		case STOP:
		{
			antlr.collections.AST tmp1013_AST = null;
			tmp1013_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1013_AST);
			match(STOP);
			break;
		}
		case STOPLIST:
		{
			antlr.collections.AST tmp1014_AST = null;
			tmp1014_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1014_AST);
			match(STOPLIST);
			break;
		}
		case STREAM:
		{
			antlr.collections.AST tmp1015_AST = null;
			tmp1015_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1015_AST);
			match(STREAM);
			break;
		}
		case STRING_AGG:
		{
			antlr.collections.AST tmp1016_AST = null;
			tmp1016_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1016_AST);
			match(STRING_AGG);
			break;
		}
		case STRING_DELIMITER:
		{
			antlr.collections.AST tmp1017_AST = null;
			tmp1017_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1017_AST);
			match(STRING_DELIMITER);
			break;
		}
		case SUBSCRIBE:
		{
			antlr.collections.AST tmp1018_AST = null;
			tmp1018_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1018_AST);
			match(SUBSCRIBE);
			break;
		}
		case SWITCH:
		{
			antlr.collections.AST tmp1019_AST = null;
			tmp1019_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1019_AST);
			match(SWITCH);
			break;
		}
		case SYMMETRIC:
		{
			antlr.collections.AST tmp1020_AST = null;
			tmp1020_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1020_AST);
			match(SYMMETRIC);
			break;
		}
		// SYNCHRONOUS_COMMIT and ASYNCHRONOUS_COMMIT earlier are distinct types. They share a
		// suffix but no branch, and each is accepted only through its own label.
		case SYNCHRONOUS_COMMIT:
		{
			antlr.collections.AST tmp1021_AST = null;
			tmp1021_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1021_AST);
			match(SYNCHRONOUS_COMMIT);
			break;
		}
		case SYNONYM:
		{
			antlr.collections.AST tmp1022_AST = null;
			tmp1022_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1022_AST);
			match(SYNONYM);
			break;
		}
		case SYSTEM:
		{
			antlr.collections.AST tmp1023_AST = null;
			tmp1023_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1023_AST);
			match(SYSTEM);
			break;
		}
		case SYSTEM_TIME:
		{
			antlr.collections.AST tmp1024_AST = null;
			tmp1024_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1024_AST);
			match(SYSTEM_TIME);
			break;
		}
		case SYSTEM_VERSIONING:
		{
			antlr.collections.AST tmp1025_AST = null;
			tmp1025_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1025_AST);
			match(SYSTEM_VERSIONING);
			break;
		}
		case TABLESAMPLE:
		{
			antlr.collections.AST tmp1026_AST = null;
			tmp1026_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1026_AST);
			match(TABLESAMPLE);
			break;
		}
		case TABLOCK:
		{
			antlr.collections.AST tmp1027_AST = null;
			tmp1027_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1027_AST);
			match(TABLOCK);
			break;
		}
		case TABLOCKX:
		{
			antlr.collections.AST tmp1028_AST = null;
			tmp1028_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1028_AST);
			match(TABLOCKX);
			break;
		}
		case TAKE:
		{
			antlr.collections.AST tmp1029_AST = null;
			tmp1029_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1029_AST);
			match(TAKE);
			break;
		}
		case TARGET:
		{
			antlr.collections.AST tmp1030_AST = null;
			tmp1030_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1030_AST);
			match(TARGET);
			break;
		}
		case TCP:
		{
			antlr.collections.AST tmp1031_AST = null;
			tmp1031_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1031_AST);
			match(TCP);
			break;
		}
		// THROW is accepted as a name. The node built here has type THROW, and only the single
		// THROW token is consumed.
		case THROW:
		{
			antlr.collections.AST tmp1032_AST = null;
			tmp1032_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1032_AST);
			match(THROW);
			break;
		}
		case TIMEOUT:
		{
			antlr.collections.AST tmp1033_AST = null;
			tmp1033_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1033_AST);
			match(TIMEOUT);
			break;
		}
		case TIMER:
		{
			antlr.collections.AST tmp1034_AST = null;
			tmp1034_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1034_AST);
			match(TIMER);
			break;
		}
		case TIME:
		{
			antlr.collections.AST tmp1035_AST = null;
			tmp1035_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1035_AST);
			match(TIME);
			break;
		}
		case TRACKING:
		{
			antlr.collections.AST tmp1036_AST = null;
			tmp1036_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1036_AST);
			match(TRACKING);
			break;
		}
		case TRAILING:
		{
			antlr.collections.AST tmp1037_AST = null;
			tmp1037_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1037_AST);
			match(TRAILING);
			break;
		}
		case TRACE:
		{
			antlr.collections.AST tmp1038_AST = null;
			tmp1038_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1038_AST);
			match(TRACE);
			break;
		}
		case TRIM:
		{
			antlr.collections.AST tmp1039_AST = null;
			tmp1039_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1039_AST);
			match(TRIM);
			break;
		}
		case TRIPLE_DES_3KEY:
		{
			antlr.collections.AST tmp1040_AST = null;
			tmp1040_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1040_AST);
			match(TRIPLE_DES_3KEY);
			break;
		}
		// TRY, TRYCAST and TRYPARSE are separate labels. A TRYCAST token comes here only through
		// its own label, not through TRY, because labels compare exact types.
		case TRY:
		{
			antlr.collections.AST tmp1041_AST = null;
			tmp1041_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1041_AST);
			match(TRY);
			break;
		}
		case TRYCAST:
		{
			antlr.collections.AST tmp1042_AST = null;
			tmp1042_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1042_AST);
			match(TRYCAST);
			break;
		}
		case TRYPARSE:
		{
			antlr.collections.AST tmp1043_AST = null;
			tmp1043_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1043_AST);
			match(TRYPARSE);
			break;
		}
		case TSEQUAL:
		{
			antlr.collections.AST tmp1044_AST = null;
			tmp1044_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1044_AST);
			match(TSEQUAL);
			break;
		}
		case TSQL:
		{
			antlr.collections.AST tmp1045_AST = null;
			tmp1045_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1045_AST);
			match(TSQL);
			break;
		}
		// TRUE is accepted as a name, as FALSE is earlier. The node has type TRUE, so code walking
		// the tree must judge the node by where it sits to treat it as a name.
		case TRUE:
		{
			antlr.collections.AST tmp1046_AST = null;
			tmp1046_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1046_AST);
			match(TRUE);
			break;
		}
		// TYPE is a keyword type here. The node copies both the token type and the token text from
		// LT(1), and the two stay separate values on the node.
		case TYPE:
		{
			antlr.collections.AST tmp1047_AST = null;
			tmp1047_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1047_AST);
			match(TYPE);
			break;
		}
		case UNBOUNDED:
		{
			antlr.collections.AST tmp1048_AST = null;
			tmp1048_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1048_AST);
			match(UNBOUNDED);
			break;
		}
		case UNDEFINED:
		{
			antlr.collections.AST tmp1049_AST = null;
			tmp1049_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1049_AST);
			match(UNDEFINED);
			break;
		}
		case UNKNOWN:
		{
			antlr.collections.AST tmp1050_AST = null;
			tmp1050_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1050_AST);
			match(UNKNOWN);
			break;
		}
		case UNMASK:
		{
			antlr.collections.AST tmp1051_AST = null;
			tmp1051_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1051_AST);
			match(UNMASK);
			break;
		}
		case UNSAFE:
		{
			antlr.collections.AST tmp1052_AST = null;
			tmp1052_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1052_AST);
			match(UNSAFE);
			break;
		}
		case UPDLOCK:
		{
			antlr.collections.AST tmp1053_AST = null;
			tmp1053_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1053_AST);
			match(UPDLOCK);
			break;
		}
		case USE_TYPE_DEFAULT:
		{
			antlr.collections.AST tmp1054_AST = null;
			tmp1054_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1054_AST);
			match(USE_TYPE_DEFAULT);
			break;
		}
		// Example: LA(1) is USING and guessing is 0, but m_ObjectsOnly is false. m_LastIdentifier
		// is left as it was, while a USING-typed node is still built, added, consumed and
		// returned.
		case USING:
		{
			antlr.collections.AST tmp1055_AST = null;
			tmp1055_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1055_AST);
			match(USING);
			break;
		}
		case VALID_XML:
		{
			antlr.collections.AST tmp1056_AST = null;
			tmp1056_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1056_AST);
			match(VALID_XML);
			break;
		}
		case VALIDATION:
		{
			antlr.collections.AST tmp1057_AST = null;
			tmp1057_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1057_AST);
			match(VALIDATION);
			break;
		}
		case VALUE:
		{
			antlr.collections.AST tmp1058_AST = null;
			tmp1058_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1058_AST);
			match(VALUE);
			break;
		}
		case VERSION:
		{
			antlr.collections.AST tmp1059_AST = null;
			tmp1059_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1059_AST);
			match(VERSION);
			break;
		}
		case VIEWS:
		{
			antlr.collections.AST tmp1060_AST = null;
			tmp1060_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1060_AST);
			match(VIEWS);
			break;
		}
		// WAIT_AT_LOW_PRIORITY is one token type despite the underscores. This branch consumes one
		// token and returns one leaf whose text is the whole keyword.
		case WAIT_AT_LOW_PRIORITY:
		{
			antlr.collections.AST tmp1061_AST = null;
			tmp1061_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1061_AST);
			match(WAIT_AT_LOW_PRIORITY);
			break;
		}
		case WEBMETHOD:
		{
			antlr.collections.AST tmp1062_AST = null;
			tmp1062_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1062_AST);
			match(WEBMETHOD);
			break;
		}
		case WELL_FORMED_XML:
		{
			antlr.collections.AST tmp1063_AST = null;
			tmp1063_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1063_AST);
			match(WELL_FORMED_XML);
			break;
		}
		case WINDOW:
		{
			antlr.collections.AST tmp1064_AST = null;
			tmp1064_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1064_AST);
			match(WINDOW);
			break;
		}
		case WINDOWS:
		{
			antlr.collections.AST tmp1065_AST = null;
			tmp1065_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1065_AST);
			match(WINDOWS);
			break;
		}
		case WITHIN:
		{
			antlr.collections.AST tmp1066_AST = null;
			tmp1066_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1066_AST);
			match(WITHIN);
			break;
		}
		case WITHOUT:
		{
			antlr.collections.AST tmp1067_AST = null;
			tmp1067_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1067_AST);
			match(WITHOUT);
			break;
		}
		case WORK:
		{
			antlr.collections.AST tmp1068_AST = null;
			tmp1068_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1068_AST);
			match(WORK);
			break;
		}
		case WORKLOAD:
		{
			antlr.collections.AST tmp1069_AST = null;
			tmp1069_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1069_AST);
			match(WORKLOAD);
			break;
		}
		case XLOCK:
		{
			antlr.collections.AST tmp1070_AST = null;
			tmp1070_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1070_AST);
			match(XLOCK);
			break;
		}
		// XML and XMLNAMESPACES are separate types with separate branches. Which one runs depends
		// only on the integer LA(1) returns.
		case XML:
		{
			antlr.collections.AST tmp1071_AST = null;
			tmp1071_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1071_AST);
			match(XML);
			break;
		}
		case XMLNAMESPACES:
		{
			antlr.collections.AST tmp1072_AST = null;
			tmp1072_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1072_AST);
			match(XMLNAMESPACES);
			break;
		}
		case XQUERY:
		{
			antlr.collections.AST tmp1073_AST = null;
			tmp1073_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1073_AST);
			match(XQUERY);
			break;
		}
		// ZONE is the last listed type. After this label, any type without a label of its own goes
		// to the default branch.
		case ZONE:
		{
			antlr.collections.AST tmp1074_AST = null;
			tmp1074_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp1074_AST);
			match(ZONE);
			break;
		}
		// Reached when LA(1) matches no label. Nothing has been consumed and no node has been
		// built, so currentAST is dropped and returnAST stays null.
		default:
		{
			// The exception carries LT(1), the unmatched token, and the current file name. There
			// is no try block here, so it passes straight to the caller. Example: a token type
			// with no label gives this exception with that token.
			throw new antlr.NoViableAltException(LT(1), getFilename());
		}
		 }
		// Reached only after a branch has broken out normally, so currentAST.root is the single
		// node built from the name token.
		rawIdentifier_AST = (antlr.collections.AST)currentAST.root;
		// Handing the tree back through returnAST is how this void rule delivers its result. A
		// caller that reads returnAST after a successful call gets the one-node tree for the name.
		returnAST = rawIdentifier_AST;
	}
	}
}
