/*
 * Recursive-descent rules of an LL(k) ANTLR parser that recognise several statement forms, file
 * and filegroup specifications, option lists and index placement clauses, and build an AST for
 * each. Each rule passes its tree back through the shared returnAST field: it clears the field on
 * entry, reads it right after each sub-rule call, and sets it last, so a caller that reads it
 * later sees the value left by whichever rule ran most recently. Alternatives are chosen by
 * LA(1)/LA(2) lookahead against numeric token types and token sets, and NoViableAltException is
 * thrown when nothing fits. Tree building is skipped while inputState.guessing is nonzero, and
 * several rules stop early when m_ObjectsOnly is set.
 */
using antlr;
using antlr.collections;
using ZalriLio;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using System.Runtime.CompilerServices;
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : LLkParser, IStructureParser
	{
		/// <summary>
		/// Uses the default ANTLR tree layout: addASTChild makes the first node added (the one for
		/// token 914) the root and appends every later node, including each separator node, as a
		/// child in input order.
		/// </summary>
		public void createEventSessionStatement()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST eventNode = null;
			eventNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, eventNode);
			this.match(914);
			AST sessionNode = null;
			sessionNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, sessionNode);
			this.match(1031);
			// identifier leaves its tree in returnAST, which is attached only when not guessing,
			// because syntactic predicates must not build trees.
			this.identifier();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			AST onNode = null;
			onNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, onNode);
			this.match(779);
			AST serverNode = null;
			serverNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, serverNode);
			this.match(807);
			this.addDropEventSession();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			// Repeats while the next token is 761; for example S1 761 S2 761 S3 gives three
			// addDropEventSession subtrees with the two separator nodes between them under the
			// same root.
			while (true)
			{
				if (this.LA(1) != 761)
				{
					break;
				}
				AST sessionCommaNode = null;
				sessionCommaNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref currentAST, sessionCommaNode);
				this.match(761);
				this.addDropEventSession();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
			}
			// The target list is optional and is entered only when LA(1) is 860 or 861 and LA(2)
			// is 929; otherwise the two lookahead tokens must be in tokenSet_10_ and tokenSet_12_,
			// or the statement is rejected here.
			if ((this.LA(1) == 860 || this.LA(1) == 861) && this.LA(2) == 929)
			{
				this.addDropEventTarget();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
				while (true)
				{
					if (this.LA(1) != 761)
					{
						break;
					}
					AST targetCommaNode = null;
					targetCommaNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref currentAST, targetCommaNode);
					this.match(761);
					this.addDropEventTarget();
					if (this.inputState.guessing == 0)
					{
						this.astFactory.addASTChild(ref currentAST, this.returnAST);
					}
				}
			}
			else if (!StructureParser.tokenSet_10_.member(this.LA(1)) || !StructureParser.tokenSet_12_.member(this.LA(2)))
			{
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			// Options are parsed only for 755 followed by 767, with the same follow-set check as
			// the target list when they are absent.
			if (this.LA(1) == 755 && this.LA(2) == 767)
			{
				this.eventSessionOptions();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
			}
			else if (!StructureParser.tokenSet_10_.member(this.LA(1)) || !StructureParser.tokenSet_12_.member(this.LA(2)))
			{
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Tokens 759, 1034 and 1035 are matched but not kept; only the name and the 755 node
		/// carrying the option list make up the result.
		/// </summary>
		public void createExternalDataSourceStatement()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST dataSourceName = null;
			IToken withToken = null;
			AST withNode = null;
			AST withList = null;
			this.match(759);
			this.match(1034);
			this.match(1035);
			this.objectName();
			if (this.inputState.guessing == 0)
			{
				dataSourceName = this.returnAST;
			}
			// The 755 token is kept as a node so it can become the parent of the option list in
			// the result.
			withToken = this.LT(1);
			withNode = this.astFactory.create(withToken);
			this.match(755);
			AST openParenNode = null;
			openParenNode = this.astFactory.create(this.LT(1));
			this.match(767);
			this.externalDataSourceWithList();
			if (this.inputState.guessing == 0)
			{
				withList = this.returnAST;
			}
			AST closeParenNode = null;
			closeParenNode = this.astFactory.create(this.LT(1));
			this.match(768);
			if (this.inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				// With a null first element, make yields no single root: dataSourceName and the
				// subtree rooted at withNode (with withList as its child) become a sibling chain.
				resultAST = this.astFactory.make(new AST[]
				{
					null, 
					dataSourceName, 
					this.astFactory.make(new AST[]
					{
						withNode, 
						withList
					})
				});
				// When m_ObjectsOnly is set, the method returns before the final assignment, so
				// returnAST stays null from the first line.
				if (this.m_ObjectsOnly)
				{
					return;
				}
				// Widens the option list's span to the surrounding brackets, so TreeStart comes
				// from the 767 node and TreeEnd from the 768 node; skipped when the list parsed to
				// null.
				if (withList != null)
				{
					((Element)withList).TreeStart = ((Element)openParenNode).TreeStart;
					((Element)withList).TreeEnd = ((Element)closeParenNode).TreeEnd;
				}
				// Points currentAST at the new tree and moves its child pointer to the last
				// sibling, so any node added after this would be appended at the end.
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Only checks the token sequence; resultAST is never assigned, so returnAST ends null even
		/// on success.
		/// </summary>
		public void createAvailabilityGroupStatement()
		{
			this.returnAST = null;
			AST resultAST = null;
			this.match(939);
			this.match(940);
			this.identifier();
			// After the name, a bracketed option list is optional: 755 starts it, while 756 or 941
			// means it is absent and that token is left for the next switch.
			switch (this.LA(1))
			{
			case 755:
				this.match(755);
				this.match(767);
				this.commaSeparatedCreateAvailabilityGroupOptionList();
				this.match(768);
				break;
			case 756:
			case 941:
				break;
			default:
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			// 756 followed by 799 introduces an optional database list; 941 must come next in
			// every case, and 779 after it.
			switch (this.LA(1))
			{
			case 756:
				this.match(756);
				this.match(799);
				this.commaSeparatedDatabaseList();
				break;
			case 941:
				break;
			default:
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			this.match(941);
			this.match(779);
			this.commaSeparatedReplicaHosts();
			// The trailing 942 clause is taken only when LA(2) is a string literal token (1397 or
			// 1398); a 942 followed by anything else falls through to the follow-set check.
			if (this.LA(1) == 942)
			{
				if (this.LA(2) == 1397 || this.LA(2) == 1398)
				{
					this.match(942);
					this.stringLiteral();
					this.match(767);
					this.listenerOption();
					this.match(768);
				}
				else if (!StructureParser.tokenSet_10_.member(this.LA(1)) || !StructureParser.tokenSet_12_.member(this.LA(2)))
				{
					throw new NoViableAltException(this.LT(1), this.getFilename());
				}
			}
			else if (!StructureParser.tokenSet_10_.member(this.LA(1)) || !StructureParser.tokenSet_12_.member(this.LA(2)))
			{
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Requires exactly two attributes between 767 and 768, separated by a single 761, and
		/// leaves returnAST null.
		/// </summary>
		public void createColumnMasterKeyStatement()
		{
			this.returnAST = null;
			AST resultAST = null;
			AST columnNode = null;
			columnNode = this.astFactory.create(this.LT(1));
			this.match(943);
			AST masterNode = null;
			masterNode = this.astFactory.create(this.LT(1));
			this.match(944);
			AST keyNode = null;
			keyNode = this.astFactory.create(this.LT(1));
			this.match(804);
			this.identifier();
			AST withNode = null;
			withNode = this.astFactory.create(this.LT(1));
			this.match(755);
			this.match(767);
			this.createColumnMasterKeyStatementAttribute();
			this.match(761);
			this.createColumnMasterKeyStatementAttribute();
			this.match(768);
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Builds a flat tree rooted at the 943 node, with children for 774, 804, the name, 755,
		/// 947 and exactly three attributes; 767, 761 and 768 are matched but left out. A fourth
		/// attribute makes match(768) fail.
		/// </summary>
		public void createColumnEncryptionKeyStatement()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST columnNode = null;
			columnNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, columnNode);
			this.match(943);
			AST encryptionNode = null;
			encryptionNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, encryptionNode);
			this.match(774);
			AST keyNode = null;
			keyNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, keyNode);
			this.match(804);
			this.identifier();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			AST withNode = null;
			withNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, withNode);
			this.match(755);
			AST valuesNode = null;
			valuesNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, valuesNode);
			this.match(947);
			this.match(767);
			this.createColumnEncryptionKeyStatementAttribute();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			this.match(761);
			this.createColumnEncryptionKeyStatementAttribute();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			this.match(761);
			this.createColumnEncryptionKeyStatementAttribute();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			this.match(768);
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Accepts an optional 755 767 list of one or more items separated by 761 and closed by
		/// 768; returnAST ends null.
		/// </summary>
		public void createExternalResourcePoolStatement()
		{
			this.returnAST = null;
			AST resultAST = null;
			AST externalNode = null;
			externalNode = this.astFactory.create(this.LT(1));
			this.match(759);
			AST resourceNode = null;
			resourceNode = this.astFactory.create(this.LT(1));
			this.match(993);
			AST poolNode = null;
			poolNode = this.astFactory.create(this.LT(1));
			this.match(994);
			this.identifier();
			if (this.LA(1) == 755 && this.LA(2) == 767 && this.LA(1) == 755)
			{
				AST withNode = null;
				withNode = this.astFactory.create(this.LT(1));
				this.match(755);
				this.match(767);
				this.externalResourcePoolWithStatement();
				while (true)
				{
					if (this.LA(1) != 761)
					{
						break;
					}
					this.match(761);
					this.externalResourcePoolWithStatement();
				}
				this.match(768);
			}
			else if (!StructureParser.tokenSet_10_.member(this.LA(1)) || !StructureParser.tokenSet_12_.member(this.LA(2)))
			{
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// The result has the same shape as createExternalDataSourceStatement's: formatName, then
		/// the 755 node holding the list, as siblings. This rule has no m_ObjectsOnly exit and
		/// leaves the list's span unchanged.
		/// </summary>
		public void createExternalFileFormatStatement()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST formatName = null;
			IToken withToken = null;
			AST withNode = null;
			AST withList = null;
			this.match(759);
			this.match(986);
			this.match(1064);
			this.objectName();
			if (this.inputState.guessing == 0)
			{
				formatName = this.returnAST;
			}
			withToken = this.LT(1);
			withNode = this.astFactory.create(withToken);
			this.match(755);
			this.match(767);
			this.externalFileFormatWithList();
			if (this.inputState.guessing == 0)
			{
				withList = this.returnAST;
			}
			this.match(768);
			if (this.inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = this.astFactory.make(new AST[]
				{
					null, 
					formatName, 
					this.astFactory.make(new AST[]
					{
						withNode, 
						withList
					})
				});
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Parses 759 769, a name, a bracketed property list and a 755 767 ... 768 option list,
		/// keeping the brackets as nodes only to set the option list's span.
		/// </summary>
		public void createExternalTableStatement()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST tableName = null;
			AST propertyList = null;
			IToken withToken = null;
			AST withNode = null;
			AST optionsList = null;
			this.match(759);
			this.match(769);
			this.objectName();
			if (this.inputState.guessing == 0)
			{
				tableName = this.returnAST;
			}
			this.bracketedTablePropertyList();
			if (this.inputState.guessing == 0)
			{
				propertyList = this.returnAST;
			}
			withToken = this.LT(1);
			withNode = this.astFactory.create(withToken);
			this.match(755);
			AST openParenNode = null;
			openParenNode = this.astFactory.create(this.LT(1));
			this.match(767);
			this.externalTableOptionsList();
			if (this.inputState.guessing == 0)
			{
				optionsList = this.returnAST;
			}
			AST closeParenNode = null;
			closeParenNode = this.astFactory.create(this.LT(1));
			this.match(768);
			if (this.inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				// This check runs before the tree is made, so with m_ObjectsOnly set nothing is
				// built and returnAST stays null.
				if (this.m_ObjectsOnly)
				{
					return;
				}
				// A missing property list is replaced by an empty node of type 209, so the result
				// always has three siblings in the same order.
				if (propertyList == null)
				{
					propertyList = this.astFactory.create(209);
				}
				// The result is a sibling chain: a 208 "TableName" node holding tableName, then
				// propertyList, then withNode holding optionsList.
				resultAST = this.astFactory.make(new AST[]
				{
					null, 
					this.astFactory.make(new AST[]
					{
						this.astFactory.create(208, "TableName"), 
						tableName
					}), 
					propertyList, 
					this.astFactory.make(new AST[]
					{
						withNode, 
						optionsList
					})
				});
				if (optionsList != null)
				{
					((Element)optionsList).TreeStart = ((Element)openParenNode).TreeStart;
					((Element)optionsList).TreeEnd = ((Element)closeParenNode).TreeEnd;
				}
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Returns a node of type 180 built by NodeByCombiningTokens from the matched 798 token,
		/// with the collation name as its only child.
		/// </summary>
		public void collation()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			IToken collateToken = null;
			AST collateNode = null;
			AST collationName = null;
			collateToken = this.LT(1);
			collateNode = this.astFactory.create(collateToken);
			this.match(798);
			this.identifier();
			if (this.inputState.guessing == 0)
			{
				collationName = this.returnAST;
			}
			if (this.inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				resultAST = this.astFactory.make(new AST[]
				{
					this.NodeByCombiningTokens(180, new AST[]
					{
						collateNode
					}), 
					collationName
				});
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// A further item is taken only when 761 is followed by 767 or 795, the two tokens a
		/// fileSpec can start with; a 761 followed by anything else is left for the caller.
		/// </summary>
		public void fileSpecList()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			this.fileSpec();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			while (true)
			{
				if (this.LA(1) != 761 || (this.LA(2) != 767 && this.LA(2) != 795))
				{
					break;
				}
				AST commaNode = null;
				commaNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref currentAST, commaNode);
				this.match(761);
				// Recurses instead of repeating: for items A 761 B 761 C, this call parses A, the
				// nested call parses B 761 C, and the outer loop then finds no 761 and stops. The
				// nested tree goes under this level's root after the separator node.
				this.fileSpecList();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Sequence: a keyword, a name, optionally another keyword followed by 809 or 810, an
		/// optional 783, then a file spec list. All parts go into one flat tree rooted at the first
		/// keyword's tree.
		/// </summary>
		public void fileGroup()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			this.keyword();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			this.identifier();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			// The optional keyword part is chosen when LA(1) is in tokenSet_2_; otherwise the next
			// token must already be 767, 783 or 795.
			if (StructureParser.tokenSet_2_.member(this.LA(1)))
			{
				this.keyword();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
				switch (this.LA(1))
				{
				case 809:
					AST filestreamNode = null;
					filestreamNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref currentAST, filestreamNode);
					this.match(809);
					break;
				case 810:
					AST memoryOptimizedNode = null;
					memoryOptimizedNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref currentAST, memoryOptimizedNode);
					this.match(810);
					break;
				default:
					throw new NoViableAltException(this.LT(1), this.getFilename());
				}
			}
			else if (this.LA(1) != 767 && this.LA(1) != 783 && this.LA(1) != 795)
			{
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			switch (this.LA(1))
			{
			case 783:
				AST defaultNode = null;
				defaultNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref currentAST, defaultNode);
				this.match(783);
				break;
			case 767:
			case 795:
				break;
			default:
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			this.fileSpecList();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// An item is either a bracketed group starting at 767, or 795 followed by one; with 795,
		/// the 795 node becomes the root and the bracketed node its child.
		/// </summary>
		public void fileSpec()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			if (this.LA(1) != 767)
			{
				if (this.LA(1) == 795)
				{
					AST primaryNode = null;
					primaryNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref currentAST, primaryNode);
					this.match(795);
				}
				else
				{
					throw new NoViableAltException(this.LT(1), this.getFilename());
				}
			}
			this.bracketsEncloseAnything();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Builds a flat tree rooted at the 799 node. The 778 tokens are matched but left out, and
		/// the second pair (after 761 and 1005) is optional; without it, LA(1) must be in
		/// tokenSet_10_.
		/// </summary>
		public void databaseScopedCredentialStatement()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST databaseNode = null;
			databaseNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, databaseNode);
			this.match(799);
			AST scopedNode = null;
			scopedNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, scopedNode);
			this.match(1139);
			AST credentialNode = null;
			credentialNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, credentialNode);
			this.match(1003);
			this.identifier();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			AST withNode = null;
			withNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, withNode);
			this.match(755);
			AST identityNode = null;
			identityNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref currentAST, identityNode);
			this.match(1004);
			this.match(778);
			this.stringLiteral();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			if (this.LA(1) == 761)
			{
				this.match(761);
				AST secretNode = null;
				secretNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref currentAST, secretNode);
				this.match(1005);
				this.match(778);
				this.stringLiteral();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
			}
			else if (!StructureParser.tokenSet_10_.member(this.LA(1)))
			{
				throw new NoViableAltException(this.LT(1), this.getFilename());
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Consumes everything after 767 up to the first 768 while each token is in tokenSet_75_,
		/// and stands for the whole group as one node of type 5 whose span runs from the opening to
		/// the closing token. The inner tokens never enter the tree.
		/// </summary>
		public void bracketsEncloseAnything()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST openParenNode = null;
			openParenNode = this.astFactory.create(this.LT(1));
			this.match(767);
			while (true)
			{
				// A token outside tokenSet_75_ ends the loop, after which match(768) throws unless
				// that token is the closing one.
				if (!StructureParser.tokenSet_75_.member(this.LA(1)))
				{
					break;
				}
				this.astFactory.create(this.LT(1));
				this.matchNot(768);
			}
			AST closeParenNode = null;
			closeParenNode = this.astFactory.create(this.LT(1));
			this.match(768);
			if (this.inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				// Under m_ObjectsOnly the group is consumed but returnAST stays null.
				if (this.m_ObjectsOnly)
				{
					return;
				}
				resultAST = this.astFactory.create(5, "Something");
				((Element)resultAST).TreeStart = ((Element)openParenNode).TreeStart;
				((Element)resultAST).TreeEnd = ((Element)closeParenNode).TreeEnd;
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Separators are consumed without nodes, so the first column's tree is the root and later
		/// columns become its children.
		/// </summary>
		public void orderedColumnList()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			this.orderedColumn();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			while (true)
			{
				if (this.LA(1) != 761)
				{
					break;
				}
				this.match(761);
				this.orderedColumn();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Wraps the comma-separated columns under a 160 "ColumnList" node whose span covers the
		/// brackets; under m_ObjectsOnly it returns with returnAST null.
		/// </summary>
		public void columnList()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			IToken openParenToken = null;
			AST openParenNode = null;
			AST columns = null;
			IToken closeParenToken = null;
			AST closeParenNode = null;
			openParenToken = this.LT(1);
			openParenNode = this.astFactory.create(openParenToken);
			this.match(767);
			this.commaSeparatedColumns();
			if (this.inputState.guessing == 0)
			{
				columns = this.returnAST;
			}
			closeParenToken = this.LT(1);
			closeParenNode = this.astFactory.create(closeParenToken);
			this.match(768);
			if (this.inputState.guessing == 0)
			{
				resultAST = currentAST.root;
				if (this.m_ObjectsOnly)
				{
					return;
				}
				resultAST = this.astFactory.make(new AST[]
				{
					this.astFactory.create(160, "ColumnList"), 
					columns
				});
				((Element)resultAST).TreeStart = ((Element)openParenNode).TreeStart;
				((Element)resultAST).TreeEnd = ((Element)closeParenNode).TreeEnd;
				currentAST.root = resultAST;
				if (resultAST != null && resultAST.getFirstChild() != null)
				{
					currentAST.child = resultAST.getFirstChild();
				}
				else
				{
					currentAST.child = resultAST;
				}
				currentAST.advanceChildToEnd();
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Passes orSubclause's tree through unchanged when not guessing.
		/// </summary>
		public void searchSubclause()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			this.orSubclause();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
		/// <summary>
		/// Two forms, picked by LA(1): a bare list starting in tokenSet_76_, or one enclosed in 767
		/// ... 768; any other token throws. Both produce a node of type 7 with the basic list
		/// beneath it.
		/// </summary>
		public void generalOptionList()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			AST options = null;
			IToken openParenToken = null;
			AST openParenNode = null;
			AST bracketedOptions = null;
			IToken closeParenToken = null;
			AST closeParenNode = null;
			if (StructureParser.tokenSet_76_.member(this.LA(1)))
			{
				this.basicGeneralOptionList();
				if (this.inputState.guessing == 0)
				{
					options = this.returnAST;
				}
				if (this.inputState.guessing == 0)
				{
					resultAST = currentAST.root;
					resultAST = this.astFactory.make(new AST[]
					{
						this.astFactory.create(7), 
						options
					});
					currentAST.root = resultAST;
					if (resultAST != null && resultAST.getFirstChild() != null)
					{
						currentAST.child = resultAST.getFirstChild();
					}
					else
					{
						currentAST.child = resultAST;
					}
					currentAST.advanceChildToEnd();
				}
			}
			else
			{
				if (this.LA(1) != 767)
				{
					throw new NoViableAltException(this.LT(1), this.getFilename());
				}
				openParenToken = this.LT(1);
				openParenNode = this.astFactory.create(openParenToken);
				this.match(767);
				this.basicGeneralOptionList();
				if (this.inputState.guessing == 0)
				{
					bracketedOptions = this.returnAST;
				}
				closeParenToken = this.LT(1);
				closeParenNode = this.astFactory.create(closeParenToken);
				this.match(768);
				if (this.inputState.guessing == 0)
				{
					resultAST = currentAST.root;
					// In the bracketed form, the 7 node is built from the two bracket nodes by
					// NodeByCombiningTokens.
					resultAST = this.astFactory.make(new AST[]
					{
						this.NodeByCombiningTokens(7, new AST[]
						{
							openParenNode, 
							closeParenNode
						}), 
						bracketedOptions
					});
					currentAST.root = resultAST;
					if (resultAST != null && resultAST.getFirstChild() != null)
					{
						currentAST.child = resultAST.getFirstChild();
					}
					else
					{
						currentAST.child = resultAST;
					}
					currentAST.advanceChildToEnd();
				}
			}
			this.returnAST = resultAST;
		}
		public void indexOnPart()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			IToken onToken = null;
			AST onNode = null;
			AST partitionScheme = null;
			IToken openParenToken = null;
			AST openParenNode = null;
			AST partitionColumn = null;
			IToken closeParenToken = null;
			AST closeParenNode = null;
			AST fileGroupLiteral = null;
			AST fileGroupName = null;
			IToken defaultToken = null;
			AST defaultNode = null;
			// Four outcomes after 779: 783 gives a 221 node with the 783 node as child; a string
			// literal gives 220 with the literal; a name followed by 767 gives 219 with scheme and
			// column; any other name gives 220 with the name.
			if (this.LA(1) == 779)
			{
				onToken = this.LT(1);
				onNode = this.astFactory.create(onToken);
				this.match(779);
				int lookahead = this.LA(1);
				if (lookahead != 783)
				{
					if (lookahead == 1397 || lookahead == 1398)
					{
						this.stringLiteral();
						if (this.inputState.guessing == 0)
						{
							fileGroupLiteral = this.returnAST;
						}
						if (this.inputState.guessing == 0)
						{
							resultAST = currentAST.root;
							resultAST = this.astFactory.make(new AST[]
							{
								this.NodeByCombiningTokens(220, new AST[]
								{
									onNode
								}), 
								fileGroupLiteral
							});
							currentAST.root = resultAST;
							if (resultAST != null && resultAST.getFirstChild() != null)
							{
								currentAST.child = resultAST.getFirstChild();
							}
							else
							{
								currentAST.child = resultAST;
							}
							currentAST.advanceChildToEnd();
						}
					}
					else if (StructureParser.tokenSet_2_.member(this.LA(1)) && this.LA(2) == 767 && this.LA(2) == 767)
					{
						this.identifier();
						if (this.inputState.guessing == 0)
						{
							partitionScheme = this.returnAST;
						}
						openParenToken = this.LT(1);
						openParenNode = this.astFactory.create(openParenToken);
						this.match(767);
						this.identifier();
						if (this.inputState.guessing == 0)
						{
							partitionColumn = this.returnAST;
						}
						closeParenToken = this.LT(1);
						closeParenNode = this.astFactory.create(closeParenToken);
						this.match(768);
						if (this.inputState.guessing == 0)
						{
							resultAST = currentAST.root;
							resultAST = this.astFactory.make(new AST[]
							{
								this.NodeByCombiningTokens(219, new AST[]
								{
									onNode
								}), 
								partitionScheme, 
								partitionColumn
							});
							// Gives the column node the span of its brackets, from the 767 node's
							// start to the 768 node's end; not done under m_ObjectsOnly.
							if (!this.m_ObjectsOnly)
							{
								((Element)partitionColumn).TreeStart = ((Element)openParenNode).TreeStart;
								((Element)partitionColumn).TreeEnd = ((Element)closeParenNode).TreeEnd;
							}
							currentAST.root = resultAST;
							if (resultAST != null && resultAST.getFirstChild() != null)
							{
								currentAST.child = resultAST.getFirstChild();
							}
							else
							{
								currentAST.child = resultAST;
							}
							currentAST.advanceChildToEnd();
						}
					}
					else
					{
						// The remaining case requires LA(1) in tokenSet_2_ and LA(2) in
						// tokenSet_77_, so the name is not followed by 767.
						if (!StructureParser.tokenSet_2_.member(this.LA(1)) || !StructureParser.tokenSet_77_.member(this.LA(2)))
						{
							throw new NoViableAltException(this.LT(1), this.getFilename());
						}
						this.identifier();
						if (this.inputState.guessing == 0)
						{
							fileGroupName = this.returnAST;
						}
						if (this.inputState.guessing == 0)
						{
							resultAST = currentAST.root;
							resultAST = this.astFactory.make(new AST[]
							{
								this.NodeByCombiningTokens(220, new AST[]
								{
									onNode
								}), 
								fileGroupName
							});
							currentAST.root = resultAST;
							if (resultAST != null && resultAST.getFirstChild() != null)
							{
								currentAST.child = resultAST.getFirstChild();
							}
							else
							{
								currentAST.child = resultAST;
							}
							currentAST.advanceChildToEnd();
						}
					}
				}
				else
				{
					defaultToken = this.LT(1);
					defaultNode = this.astFactory.create(defaultToken);
					this.match(783);
					if (this.inputState.guessing == 0)
					{
						resultAST = currentAST.root;
						resultAST = this.astFactory.make(new AST[]
						{
							this.NodeByCombiningTokens(221, new AST[]
							{
								onNode
							}), 
							defaultNode
						});
						currentAST.root = resultAST;
						if (resultAST != null && resultAST.getFirstChild() != null)
						{
							currentAST.child = resultAST.getFirstChild();
						}
						else
						{
							currentAST.child = resultAST;
						}
						currentAST.advanceChildToEnd();
					}
				}
			}
			else
			{
				// With no 779 the clause is absent: LA(1) must be in tokenSet_77_, nothing is
				// consumed, and an empty 222 node is returned so callers still get a node.
				if (!StructureParser.tokenSet_77_.member(this.LA(1)))
				{
					throw new NoViableAltException(this.LT(1), this.getFilename());
				}
				if (this.inputState.guessing == 0)
				{
					resultAST = currentAST.root;
					resultAST = this.astFactory.create(222);
					currentAST.root = resultAST;
					if (resultAST != null && resultAST.getFirstChild() != null)
					{
						currentAST.child = resultAST.getFirstChild();
					}
					else
					{
						currentAST.child = resultAST;
					}
					currentAST.advanceChildToEnd();
				}
			}
			this.returnAST = resultAST;
		}
		/// <summary>
		/// A 761 continues the list only when LA(2) can start another option (tokenSet_76_);
		/// otherwise the 761 is left for the caller. Separators are not kept, so the first option's
		/// tree is the root and the rest are its children.
		/// </summary>
		public void basicGeneralOptionList()
		{
			this.returnAST = null;
			ASTPair currentAST = default(ASTPair);
			AST resultAST = null;
			this.singleOption();
			if (this.inputState.guessing == 0)
			{
				this.astFactory.addASTChild(ref currentAST, this.returnAST);
			}
			while (true)
			{
				if (this.LA(1) != 761 || !StructureParser.tokenSet_76_.member(this.LA(2)))
				{
					break;
				}
				this.match(761);
				this.singleOption();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref currentAST, this.returnAST);
				}
			}
			resultAST = currentAST.root;
			this.returnAST = resultAST;
		}
	}
}
